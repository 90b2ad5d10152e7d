/*
 * Builds and runs the solitaire board: seven tableau collects, four foundation collects and one
 * residue collect, each placed on anchors from the vertical (v) or horizontal (h) layout that
 * matches the screen orientation, and laid out again whenever SettingCtr reports an orientation
 * change. GenerateSuitCard prepares a CardSuit deck, and GetNextCard turns its entries into card
 * objects. Those objects are kept in allCard so that ClearGround can destroy them. While a card is
 * dragged, GetTagetCollect picks the drop target by position. The finish coroutines wait until the
 * foundations hold all 52 cards, then open the win screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CardGround : MonoBehaviour
{
	/// <summary>
	/// Set in Start; the other scripts reach the board through this field.
	/// </summary>
	public static CardGround instance;
	public GameObject cardPrefab;
    public Transform h;
    public Transform v;

    public RectTransform[] sevenPos;
	public RectTransform[] fourPos;
	public RectTransform residuePos;
	public RectTransform turnPos;

	/// <summary>
	/// Tableau piles; pile i is placed on sevenPos[i] and foundation i on fourPos[i].
	/// </summary>
	private CardCollect[] _sevenCollect = new CardCollect[7];
	private CardCollect[] _fourCollect = new CardCollect[4];
	private ResidueCardCollect _residueCollect;
	private RectTransform _rt;
    private List<Card> _allCard;
	private CardSuit cardSuit;
	
	 UserData ud;

    /// <summary>
    /// False until ClearGround sets it; CanAutoFinish clears it after its first true answer, so
    /// auto-finish is offered once per deal.
    /// </summary>
    bool canAutoFinishCheck;
   

    int debugId;

    public CardCollect[] sevenCollect { get { return _sevenCollect; } }
    public CardCollect[] fourCollect { get { return _fourCollect; } }
	public ResidueCardCollect residueCollect { get { return _residueCollect; } }
	public RectTransform rectTransform { get { return _rt; } }
    public List<Card> allCard { get { return _allCard; } }
	void Start()
	{
		instance = this;
		_allCard = new List<Card>();
		_rt = GetComponent<RectTransform>();
		RefreshCardPos();
		// The finish coroutines read congratulateAnima from ud.
		ud = SettingCtr.instance.GetUserData();
		SettingCtr.instance.OnScreenOrientationChange += RefreshCardPos;
	}

	private void RefreshCardPos()
	{
		StartCoroutine(RefreshGroundDirection());
	}

    /// <summary>
    /// Activates only the layout root for the orientation (0 is vertical, 1 is horizontal), waits a
    /// frame, and reads that root's anchors. After ten more frames it moves any existing collects
    /// onto the new anchors. Collects that are still null, as before the first ClearGround, are
    /// skipped.
    /// </summary>
    private IEnumerator RefreshGroundDirection()
    {
        Action<Transform> SetRect = (Transform root) =>
          {
              // Child i of SevenPosition becomes the anchor for tableau i, and child i of
              // CollectDonePosiotn becomes the anchor for foundation i, so these children must
              // stay in pile order.
              sevenPos = new RectTransform[7];
              for (int i = 0; i < sevenPos.Length; i++)
              {
                  sevenPos[i] = root.transform.Find("SevenPosition").GetChild(i).GetComponent<RectTransform>();
              }
              fourPos = new RectTransform[4];
              for (int i = 0; i < fourPos.Length; i++)
              {
                  fourPos[i] = root.transform.Find("CollectDonePosiotn").GetChild(i).GetComponent<RectTransform>();
              }
              residuePos = root.transform.Find("ResiduePosition").GetComponent<RectTransform>();
              turnPos = root.transform.Find("turnPosition").GetComponent<RectTransform>();
          };
        int direction = SettingCtr.instance.GetOrientation();
        v.gameObject.SetActive(direction == 0);
        h.gameObject.SetActive(direction == 1);
        yield return null;
        SetRect(direction == 0 ? v : h);
        int temp = 10;
        while (temp > 0)
        {
            yield return null;
            temp--;
        }
        if (sevenCollect != null)
        {
            for (int i = 0; i < sevenCollect.Length; i++)
            {
                if (sevenCollect[i] != null)
                {
                    sevenCollect[i].RefreshPosition(sevenPos[i]);
                }
            }
        }
        if (fourCollect != null)
        {
            for (int i = 0; i < fourCollect.Length; i++)
            {
                if (fourCollect[i] != null)
                {
                    fourCollect[i].RefreshPosition(fourPos[i]);
                }
            }
        }
        if (residueCollect != null)
        {
            residueCollect.RefreshPosition(residuePos, turnPos);
        }
        RefreshFrameSprite();
    }

    /// <summary>
    /// Resets the board for a new deal. It stops this component's coroutines (layout and both
    /// finish loops), allows one auto-finish check again, destroys every created card and clears
    /// undo history. It then builds empty collects on the current anchors, so sevenPos, fourPos,
    /// residuePos and turnPos must already be filled.
    /// </summary>
    public void ClearGround()
    {
        StopAllCoroutines();
        canAutoFinishCheck = true;
        if (_allCard != null)
        {
            _allCard.ForEach((c) =>
            {
                Destroy(c.gameObject);
            });
            _allCard.Clear();
        }
        else
        {
            _allCard = new List<Card>();
        }
        UndoMgr.Clear();

        for (int i = 0; i < _sevenCollect.Length; i++)
        {
            _sevenCollect[i] = null;
        }
        for (int i = 0; i < _fourCollect.Length; i++)
        {
            _fourCollect[i] = null;
        }
        if (_residueCollect != null)
        {
            _residueCollect = null;
        }
        for (int i = 0; i < _sevenCollect.Length; i++)
        {
            _sevenCollect[i] = new CardCollect(sevenPos[i], CardCollect.CollectType.Seven);
        }
        for (int i = 0; i < _fourCollect.Length; i++)
        {
            _fourCollect[i] = new CardCollect(fourPos[i], CardCollect.CollectType.Four);

        }
        _residueCollect = new ResidueCardCollect(residuePos, turnPos, CardCollect.CollectType.Residue);
    }

    public void RefreshAllCardSprite()
	{
		if (_allCard != null)
		{
			_allCard.ForEach(c =>
			{
				c.SetupSprite();
			});

		}
		
	}

	public void RefreshFrameSprite()
	{
	}

	/// <summary>
	/// A new deck is built only when isNew is true; otherwise the existing CardSuit is reset, so
	/// the first call must pass true.
	/// </summary>
	public void GenerateSuitCard(bool isNew, SettingCtr.GameType gameType = SettingCtr.GameType.Alive)
	{
        Debug.Log("gameType:" + gameType);
		
			if (isNew)
			{
				cardSuit = new CardSuit(gameType);
			}
			else
			{
				cardSuit.Reset();
			}
		
	}

	/// <summary>
	/// Draws from the 24-card residue share when isResidue is true, otherwise from the 28 tableau
	/// cards, and returns null once that share is used up. Each card gets a CardOperation for input
	/// and is named type_number.
	/// </summary>
	public Card GetNextCard(bool isResidue = false)
    {
        CardSuit.GCard gc = isResidue ? cardSuit.GetNext24() : cardSuit.GetNext28();
        if (gc != null)
        {
            GameObject card = Instantiate(cardPrefab, transform);
            var c = card.GetComponent<Card>();
            card.AddComponent<CardOperation>();
            card.name = gc.type + "_" + gc.number;
            c.Init(gc.type, gc.number);
            _allCard.Add(c);
            return c;
        }
        Debug.Log("get cartd is null ");
        return null;
    }

	/// <summary>
	/// Picks the target from the first dragged card's local position. It tests foundation anchors
	/// first, then anchors of empty tableau piles, then any card outside the source collect. A hit
	/// means both axes differ by less than half a card size. Returns null when nothing overlaps;
	/// the target's AddList decides whether the move is legal.
	/// </summary>
	public CardCollect GetTagetCollect(List<Card> dragList)
	{
		var firstCard = dragList[0];

		var begin = firstCard.rectTransform.localPosition;
		for (int i = 0; i < _fourCollect.Length; i++)
		{
			if (Mathf.Abs(_fourCollect[i].rootPos.x - begin.x) < Config.cardHalfWidth)
			{
				if (Mathf.Abs(_fourCollect[i].rootPos.y - begin.y) < Config.cardHalfHeight)
				{
					return _fourCollect[i];
				}
			}
		}
		for (int i = 0; i < _sevenCollect.Length; i++)
		{
			if (_sevenCollect[i].cardCount == 0)
			{

				if (Mathf.Abs(_sevenCollect[i].rootPos.x - begin.x) < Config.cardHalfWidth)
				{
					if (Mathf.Abs(_sevenCollect[i].rootPos.y - begin.y) < Config.cardHalfHeight)
					{
						return _sevenCollect[i];
					}
				}
			}
		}

		for (int i = 0; i < _allCard.Count; i++)
		{
			var card = _allCard[i];
			if (card.cardCollect == firstCard.cardCollect)
			{
				continue;
			}
			var localPos = card.rectTransform.localPosition;
			if (Mathf.Abs(begin.x - localPos.x) < Config.cardHalfWidth && Mathf.Abs(begin.y - localPos.y) < Config.cardHalfHeight)
			{
				return card.cardCollect;
			}
		}
		return null;
	}

	/// <summary>
	/// Foundations fill indices 0 to 3 and tableau piles 4 to 10; for example, index 5 holds
	/// _sevenCollect[5 - 4], tableau 1.
	/// </summary>
	public CardCollect[] GetAllCardCollectWithoutResidueCollect()
	{
		CardCollect[] all = new CardCollect[_sevenCollect.Length + _fourCollect.Length];
		for (var i = 0; i < all.Length; i++)
		{
			if (i < _fourCollect.Length)
			{
				all[i] = _fourCollect[i];
			}
			else
			{
				all[i] = _sevenCollect[i - _fourCollect.Length];
			}
		}
		return all;
	}

	/// <summary>
	/// True only when every tableau card is revealed (isShowDown), with empty piles passing, and
	/// only on the first such check after ClearGround.
	/// </summary>
	public bool CanAutoFinish()
	{
        if (!canAutoFinishCheck)
        {
            return false;
        }
		for (int i = 0; i < sevenCollect.Length; i++)
		{
			var lis = sevenCollect[i].cList;
			for (int j = 0; j < lis.Count; j++)
			{
				if (!lis[j].isShowDown)
				{
					return false;
				}
			}
		}
        canAutoFinishCheck = false;
		return true;
	}

	public void ManulFinish()
	{
		StartCoroutine(ManuleFinishSyc());
	}

	/// <summary>
	/// Moves no cards itself: every half second it totals the four foundation piles and stops once
	/// they hold 52 cards.
	/// </summary>
	private IEnumerator ManuleFinishSyc()
	{
		int count = 0;
		while (count != 52)
		{
			count = 0;
			for (int i = 0; i < 4; i++)
			{
				count += _fourCollect[i].cList.Count;
			}
			yield return new WaitForSeconds(.5f);
		}
		// With congratulateAnima on, OpenWinUI runs as the animation's callback rather than at
		// once.
		if (ud.congratulateAnima)
		{
			WinAnimation.instance.StartAnima(OpenWinUI);
		}
		else
		{
			OpenWinUI();
		}
	}

	public void Autofinish()
	{
		StartCoroutine(AutoFinishAsync());
	}

	/// <summary>
	/// Each pass lets every tableau pile, then the residue, move one card to a foundation if it
	/// can. Each move plays a sound and pauses 0.08 s. The foundations are then recounted, and one
	/// frame passes before the next pass, until the count reaches 52.
	/// </summary>
	private IEnumerator AutoFinishAsync()
	{
		UI_Main.instance.OnEndGame();
		int count = 0;
		while (count != 52)
		{
			for (int i = 0; i < _sevenCollect.Length; i++)
			{
				if (_sevenCollect[i].AutoFinish())
				{
					SoundMgr.instance.Play(SoundMgr.SoundType.Shou);
					yield return new WaitForSeconds(0.08f);
				}
			}
			if (residueCollect.AutoFinish())
			{
				SoundMgr.instance.Play(SoundMgr.SoundType.Shou);
				yield return new WaitForSeconds(0.08f);
			}
			count = 0;
			for (int i = 0; i < _fourCollect.Length; i++)
			{
				count += _fourCollect[i].cardCount;
			}
			yield return null;
		}
		if (ud.congratulateAnima)
		{
			WinAnimation.instance.StartAnima(OpenWinUI);
		}
		else
		{
			OpenWinUI();
		}
	}

	public void Hint()
	{
		CardHint.instance.Hint();
	}

	private void OpenWinUI()
	{
		Debug.Log("OpenWinUI");
		// A daily challenge (its day set by the challenge screen's Play) gets the win screen, which
		// records the win; every other win is recorded here and keeps the game-over screen.
		if (SettingCtr.instance.gameType == SettingCtr.GameType.Challenge && SettingCtr.instance.tzDT != default(DateTime))
		{
			ViewBase<UI_Win>.Open();
			return;
		}
		PlayCountModel.Save(true);
		ViewBase<UI_GameOver>.Open();
	}

    /// <summary>
    /// Unsubscribes so the SettingCtr event stops calling RefreshCardPos on this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        SettingCtr.instance.OnScreenOrientationChange -= RefreshCardPos;
    }
}
