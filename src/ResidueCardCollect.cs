/*
 * Keeps stock and waste in one list split by idx. Entries below idx are stock cards stacked face
 * down on the root anchor, entries from idx up are turned cards at the turn anchor, and list[idx]
 * is the current, only draggable, card. idx is -2 before the first turn. Next1 and Next3 turn one
 * or up to three cards and recycle the waste when idx falls below zero. Previous and Previous3
 * reverse those steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResidueCardCollect : CardCollect
{
	private RectTransform _turnRect;
	private UserData ud;
	/// <summary>
	/// Recycle count: it drives score penalties and the limit in CanResetList, and undoing a
	/// recycle lowers it.
	/// </summary>
	int turnAllCardCound;
	// How many cards the last three-card turn flipped, for its undo.
	int turn3Count;
	private int idx = -2;
	public ResidueCardCollect(RectTransform rootRect, RectTransform turnRect, CollectType collectType) : base(rootRect, collectType)
	{
		_turnRect = turnRect;
		ud = SettingCtr.instance.GetUserData();
	}

	/// <summary>
	/// In CardGround's local space, the same space as card localPosition values.
	/// </summary>
	public Vector3 turnPos { get { return CardGround.instance.rectTransform.InverseTransformPoint(_turnRect.position); } }
	public bool CanDrag(Card card)
	{
		// Matched by suit and number, so the card need not be the same object.
		int _idx = list.FindIndex(obj => { return obj.cardType == card.cardType && obj.cardNumber == card.cardNumber; });
		return _idx == idx;
	}

	public Card CurCard()
	{
		if (list.Count == 0 || idx < 0 || idx > list.Count - 1)
		{
			return null;
		}
		return list[idx];
	}

	public void Insert(Card card)
	{
		// Inserted at idx, the card becomes the current waste card; it is then revealed and laid
		// out.
		list.Insert(idx, card);
		card.SetCollect(this);
		card.SetShowdownToTrue();
		RefreshSiblingIdx();
		RefreshPos();
	}

	public void Next1()
	{
		if (list != null && list.Count > 0)
		{
			if (idx == -2)
			{
				// On the first turn idx starts from list.Count, so the decrement turns the last
				// entry.
				idx = list.Count;
			}
			idx--;
			// Below zero the stock is empty: the waste is recycled if allowed; otherwise idx is
			// restored and nothing is recorded.
			if (idx < 0)
			{
				if (CanResetList())
				{
					ResetList();
				}
				else
				{
					idx++;
					return;
				}
			}
			else
			{
				list[idx].DirectShowDown();
				RefreshSiblingIdx();
				RefreshPos();
			}
			// After a recycle CurCard is null, because idx equals list.Count.
			UndoMgr.Do(UndoMgr.DoType.TurnNext, this, null, CurCard(), null, null);
		}
	}

	public void Next3()
	{
		if (list != null && list.Count > 0)
		{
			if (idx == -2)
			{
				idx = list.Count;
			}
			idx--;
			if (idx < 0)
			{
				if (CanResetList())
				{
					ResetList();
				}
				else
				{
					idx++;
					return;
				}
			}
			else
			{
				turn3Count = 0;
				// Example with 5 cards and idx -2: idx becomes 4, cards 4, 3 and 2 are turned, and
				// the increment leaves idx at 2. A second call turns only cards 1 and 0, so
				// turn3Count is 2 and idx ends at 0.
				for (int j = 3; idx >= 0 && j > 0; j--)
				{
					turn3Count++;
					list[idx].DirectShowDown();
					RefreshSiblingIdx();
					RefreshPos();
					idx--;
				}
				idx++;
			}
			UndoMgr.Do(UndoMgr.DoType.TurnNext3, this, null, CurCard(), null, null);
		}
	}

	public void Previous()
	{
		// idx at list.Count means the last step was a recycle, which InvertResetList reverses.
		if (idx >= list.Count)
		{
			InvertResetList();
		}
		else
		{
			list[idx].DirectInvertShowDown();
			idx++;
			RefreshSiblingIdx();
			RefreshPos();
		}
	}

	public void Previous3()
	{
		if (idx >= list.Count)
		{
			InvertResetList();
		}
		else
		{
			// A partial turn of one or two cards at the bottom of the stock turns back only those.
			for (int i = 0; i < turn3Count; i++)
			{
				if (idx >= list.Count)
				{
					break;
				}
				list[idx].DirectInvertShowDown();
				idx++;
				RefreshSiblingIdx();
				RefreshPos();
			}
		}
	}

	private void ResetList()
	{
		turnAllCardCound++;
		for (int i = 0; i < list.Count; i++)
		{
			list[i].StopShake();
			// Running tweens are removed so they do not move cards away from the root position set
			// below.
			TweenPosition tp = list[i].GetComponent<TweenPosition>();
			if (tp)
			{
				tp.Remove();
			}
			list[i].DirectInvertShowDown();
			list[i].rectTransform.localPosition = rootPos;
			list[i].transform.SetSiblingIndex(i);
		}

		// With scoreModel 1, each one-card recycle costs 100 points, and three-card recycles from
		// the fourth on cost 20.
		if (ud.scoreModel == 1)
		{
			if (ud.card3 && turnAllCardCound >= 4)
			{
				Scorer.AddStandrdScore(-20);
			}
			if (TurnCardManager.instance != null)
			{
				TurnCardManager.instance.TurnCard(3, turnAllCardCound);
			}
			if (!ud.card3)
			{
				Scorer.AddStandrdScore(-100);
			}
		}
		idx = list.Count;
	}

	private bool CanResetList()
	{
		// With scoreModel 2, three-card play allows two recycles, and one-card play refuses while
		// the count is zero or more. A refusal stops auto hinting and opens a notice.
		if ((ud.card3 && ud.scoreModel == 2 && turnAllCardCound >= 2) || (!ud.card3 && ud.scoreModel == 2 && turnAllCardCound >= 0))
		{
			Debug.Log("维加斯计分 翻牌次数限制" + turnAllCardCound);
			CardHint.instance.StopHint();
			ViewBase<UI_Hint>.Open(null, LanguageMgr.GetlanguageText("hWJSTitle"), LanguageMgr.GetlanguageText("hWJSContent"), LanguageMgr.GetlanguageText("ok"));
			return false;
		}
		return true;
	}

	private void InvertResetList()
	{
		turnAllCardCound--;
		for (int i = 0; i < list.Count; i++)
		{
			list[i].DirectShowDown();
		}
		idx = 0;
		RefreshSiblingIdx();
		RefreshPos();
	}
    public void RefreshPos()
    {
        if (list.Count > 0)
        {
            if (idx == -2)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].cardOperation.SetPos(rootPos);
                }
            }
            else
            {
                for (int i = 0; i < idx; i++)
                {
                    list[i].cardOperation.SetPos(rootPos);
                }
                int num = list.Count - idx;
                if (num > 3)
                {
                    num = 3;
                }
                // The current card list[idx] lies furthest out: with three or more turned cards it
                // is shifted 2 × turnOffset, the next card 1 × and the third not at all. Deeper
                // cards sit on turnPos.
                for (int j = idx; j < list.Count; j++)
                {
                    int temp = j - idx;
                    if (temp < 3)
                    {
                        Vector3 tPos = turnPos;
                        tPos.x += (num - temp - 1) * Config.turnOffset;
                        list[j].cardOperation.SetPos(tPos);
                    }
                    else
                    {
                        list[j].cardOperation.SetPos(turnPos);
                    }
                }
            }
        }
    }
    private void RefreshSiblingIdx()
	{
		if (list.Count > 0)
		{
			for (int i = 0; i < idx; i++)
			{
				list[i].transform.SetSiblingIndex(i);
			}
			// Stock cards keep indices 0 to idx-1. Turned cards count up to 51 from the last entry
			// back to idx, so the current card draws on top.
			int tSbling = 52 - (list.Count - idx);
			for (int i = list.Count - 1; i >= idx; i--)
			{
				list[i].transform.SetSiblingIndex(tSbling++);
			}
		}
	}

	public void RefreshPosition(RectTransform rootPos, RectTransform turnPos)
	{
		_rootRect = rootPos;
		_turnRect = turnPos;
		if (list != null)
		{
			RefreshPos();
		}
	}

	public bool AutoFinish()
	{
		if (list.Count == 0)
		{
			return false;
		}
		CardCollect[] tCollects = CardGround.instance.fourCollect;
		for (int i = 0; i < tCollects.Length; i++)
		{
			// Every card, stock or turned, is tried against each foundation in turn; the first fit
			// is scored, revealed and removed.
			for (int j = 0; j < list.Count; j++)
			{
				List<Card> tCard = new List<Card> { list[j] };
				if (tCollects[i].AddList(tCard))
				{
					Scorer.Score(UndoMgr.DoType.Move, this, null, list[j], tCollects[i], null);
					list[j].ShowDown(Config.showDownSpeed);
					// A stock card below idx keeps the current waste card in place.
					if (j < idx)
					{
						idx--;
					}
					RemoveList(tCard);
					return true;
				}
			}
		}
		return false;
	}
}
