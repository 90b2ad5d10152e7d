/*
 * Models a playing card's view and state, and the piles that hold cards. Card keeps a type, a
 * number and a face-up flag (isShowDown), swaps front and back images, and animates flips and a
 * decaying shake; each finished flip checks whether the game can auto-finish. CardCollect is a
 * list of cards tied to a root RectTransform, in three kinds: Seven piles fan cards downward and
 * take runs, Four piles take single cards in ascending same-type order, and Residue piles accept
 * nothing through AddList. AutoFinish shows the order a move needs: AddList on the target, which
 * checks CanAddList, then RemoveList on the source.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Card : MonoBehaviour {
	
	public GameObject back;
	public GameObject front;
	public enum CardType{  A, B, C, D };

	RectTransform rt;
	CardType _cardType;
	int _cardNumber;
	/// <summary>
	/// True means the front is showing; ShowDown and DirectShowDown set it, while the Invert
	/// methods clear it.
	/// </summary>
	bool _isShowDown;
	CardOperation _cardOperation;
	CardCollect _collect;

	public CardOperation cardOperation { get { return _cardOperation; } }
	public CardCollect cardCollect { 
		get
		{
			return _collect; 
		}
		set{
			_collect = value;
		}
	}
	public CardType cardType { get { return _cardType; } }
	public int cardNumber { get { return _cardNumber; } }
	public bool isShowDown { get { return _isShowDown; } }
	public RectTransform rectTransform { get { return rt; } }

	/// <summary>
	/// Must run before anything else uses the card, since it caches rt and _cardOperation; the card
	/// always starts face-down. The sprite key joins type and number with an underscore, e.g.
	/// CardType.B with 12 gives "B_12".
	/// </summary>
	public void Init(CardType ct , int cn)
	{
		rt = transform.GetComponent<RectTransform>();
		_cardOperation = transform.GetComponent<CardOperation>();
		_cardType = ct;
		_cardNumber = cn;
		SetupSprite ();
		SetToBack ();
		_isShowDown = false;
	}

	public void SetupSprite()
	{
		front.GetComponent<Image>().sprite = SpriteMgr.instance.GetFrontSprite(_cardType + "_" + _cardNumber);
		back.GetComponent<Image>().sprite = SpriteMgr.instance.GetBackSprite();
	}

	void SetToBack()
	{
		front.SetActive (false);
		back.SetActive (true);
	}

	void SetToFront()
	{
		front.SetActive (true);
		back.SetActive (false);
	}

	public void SetCollect( CardCollect collect )
	{
		_collect = collect;
	}

	public void SetShowdownToTrue()
	{
		_isShowDown = true;
	}

	public void DirectInvertShowDown()
	{
		SetToBack ();
		_isShowDown = false;
	}

	public void InvertShowDownDelay(float time)
	{
		// The flag drops at once but the back image only appears after time seconds, so logic
		// treats the card as face-down during the delay.
		_isShowDown = false;
		StartCoroutine (InvertShowDownDelayCor(time));
	}

	IEnumerator InvertShowDownDelayCor(float time)
	{
		yield return new WaitForSeconds (time);
		SetToBack ();
	}

	public void DirectShowDown()
	{
		_isShowDown = true;
		SetToFront ();
	}

	public void ShowDown(float speed)
	{
		if(this.gameObject)
		StartCoroutine (ShowDownCor (speed));
	}

	/// <summary>
	/// Flip animation: x scale is 1 - sin(radians) as radians runs from 0 to PI, shrinking to 0 at
	/// PI/2 and growing back to 1, and the front is swapped in once past PI/2 while the card is
	/// edge-on. With speed 2π per second the flip takes about half a second.
	/// </summary>
	IEnumerator ShowDownCor(float speed)
	{
		Vector3 size = Vector3.one;
		float radians = 0.0f;
		while (radians < Mathf.PI) 
		{
			radians += Time.deltaTime*speed;
			size.x = 1 - Mathf.Sin(radians);
			rt.localScale = size;
			if(radians > Mathf.PI*0.5f && _isShowDown == false)
			{
				_isShowDown = true;
				SetToFront();
			}
			yield return null;
		}
		// The last step can overshoot PI, leaving x slightly above 1, so the scale is reset
		// exactly.
		rt.localScale = Vector3.one;
		AutoFinisCheck ();
	}

	/// <summary>
	/// Runs after every completed flip; when CardGround reports that auto-finish is possible it
	/// clears isPlaying, starts the auto-finish and sends the record.
	/// </summary>
	void AutoFinisCheck()
	{
		if (CardGround.instance.CanAutoFinish ())
		{
			SettingCtr.instance.isPlaying = false;
			CardPlayer.instance.AutoFinish ();
			GameControler.instance.CheckAutoFinish ();
			GameControler.instance.GetAndSendRecord ();
		}
	}

	/// <summary>
	/// Non-null while a shake runs; Shake ignores new requests until it ends or StopShake restores
	/// the saved position.
	/// </summary>
	Coroutine shake;
	public bool isShak { get { return shake != null; } }

	Vector3 shakePos;
	public void StopShake()
	{
		if( shake != null )
		{
			StopCoroutine( shake );
			shake = null;
			rectTransform.localPosition = shakePos;
		}
	}

	public void Shake()
	{
		if( shake == null )
		{
			shakePos = rectTransform.localPosition;
			shake = StartCoroutine( Shake(15.0f) );
		}
	}

	IEnumerator Shake(float range)
	{
		float time = 0;
		// Amplitude starts at 15 and drops by 40 per second, so the shake lasts about 0.375 s
		// while x swings around shakePos with a shrinking range.
		while( (range -= Time.deltaTime*40) > 0 )
		{
			yield return null;
			time += Time.deltaTime*30;
			float x = shakePos.x + Mathf.Sin(time)*range;
			rectTransform.localPosition = new Vector3(x, shakePos.y, shakePos.z);
		}
		rectTransform.localPosition = shakePos;
		shake = null;
	}
	
	public WebCardData GetCardData()
	{
		WebCardData data = new WebCardData(cardType.ToString(),cardNumber, isShowDown);
		return data;
	}
}

public class CardCollect
{
	public enum CollectType{ Seven = 0, Four, Residue };
	protected RectTransform _rootRect;
	protected List<Card> list;
	protected CollectType _collectType;

	public CardCollect (RectTransform rootRect, CollectType collectType)
	{
		list = new List<Card>();
		_rootRect = rootRect;
		_collectType = collectType;
	}

	/// <summary>
	/// Root position in CardGround's local space, so RefreshPosition can use it directly as a
	/// card's localPosition.
	/// </summary>
	public Vector3 rootPos { get { return CardGround.instance.rectTransform.InverseTransformPoint(_rootRect.position); }}
	public int cardCount { get { return list.Count; } }
	public List< Card > cList { get { return list; } }
	public CollectType collectType { get { return _collectType; } }

	/// <summary>
	/// 直接添加卡牌
	/// </summary>
	public void AddDirect(Card card, float offsetPos)
	{
		if( card != null )
		{
			card.SetCollect(this);
			// Each card is offset by list.Count*offsetPos from the root, e.g. with two cards
			// already present and offset -20 the new one lands 40 below. A null card is still
			// added to the list.
			card.cardOperation.SetPos( rootPos + new Vector3( 0, list.Count*offsetPos, 0 ), null );
		}
		list.Add (card);
	}

	/// <summary>
	/// 获取拖拽列表
	/// </summary>
	public List<Card> GetDragList( Card dragedCard )
	{
		int index = list.FindIndex( ( Card c) => { return c == dragedCard; });
		if (index != -1) {
			// Seven piles return the dragged card and every card after it; Four and Residue piles
			// return only the dragged card. Null means the card is not in this pile.
			return list.GetRange (index, (collectType == CollectType.Residue || collectType == CollectType.Four) ? 1 : list.Count - index);
		}
		return null;
	}

	/// <summary>
	/// 自动打开最后一张卡牌
	/// </summary>
	public Card ShowDownLast()
	{
		// Only Seven piles flip their top card automatically.
		if (collectType == CollectType.Seven && list.Count > 0 && list [list.Count - 1].isShowDown == false) {
			list [list.Count - 1].ShowDown (Config.showDownSpeed);
			return list [list.Count - 1];
		}
		return null;
	}

	//BackCollect Override
	/// <summary>
	/// 从集合中移除卡牌
	/// </summary>
	public virtual void RemoveList(List<Card> removeList)
	{
		for(int i = 0 ; i < removeList.Count; i++)
		{
			if (!list.Remove (removeList [i])) {
				Debug.LogError( "CardCollect Remove Card Failed!" );
			}
		}
	}

	/// <summary>
	/// 添加列表到当前集合
	/// </summary>
	public bool AddList(List<Card> addList, bool isUndo = false)
	{
		System.Action<Card, Vector3> addAction = (Card card, Vector3 p)=>{
			CardOperation op = card.GetComponent<CardOperation>();
			op.SetPos( p, op.ClearDragState );
			card.cardCollect = this;
			list.Add (card);
		};
		
		// isUndo skips the rule check, letting an undo restore an earlier arrangement.
		if (isUndo || CanAddList(addList)) {
						list.ForEach( (Card c) => { c.StopShake(); });
						if (collectType == CollectType.Seven) {
								Vector3 currPos = rootPos;
								// New cards go below the existing ones: cards before the first
								// face-up one are spaced by cardDisA and the rest by cardDisB.
								// E.g. 3 face-down then 2 face-up gives sCount 3 and an offset of
								// 3*cardDisA + 2*cardDisB.
								if (list.Count > 0) {
										if (list [list.Count - 1].isShowDown) {
												int sCount = 0;
												for(int i = 0; i < list.Count; i++)
												{ 
													if(list[i].isShowDown )
													{
														sCount = i;
														break;
													}
												}
												currPos.y += sCount*Config.cardDisA + (list.Count - sCount)*Config.cardDisB;
										}else{
												// If the top card is still face-down, every card is
												// counted at cardDisA.
												currPos.y += list.Count * Config.cardDisA;
										}
								}
			
								for (int i = 0; i < addList.Count; i++) {
										addAction( addList[i], currPos );
										currPos.y += Config.cardDisB;
								}

								int sbIdx = 0;
								// Renumbers sibling order to match list order so later cards draw
								// over earlier ones.
								list.ForEach( (Card card) => {  card.transform.SetSiblingIndex(sbIdx++); });

								return true;
						} else {
								if (collectType == CollectType.Four) {
										// Four piles take exactly one card; any other count, and
										// every Residue pile, falls through to false.
										if (addList.Count == 1) {
												addList [0].transform.SetSiblingIndex (51);
												addAction (addList [0], rootPos);

												return true;
										}
								}
						}
				}
		return false;
	}

	/// <summary>
	/// 获取最后一张卡牌
	/// </summary>
	public Card GetLast()
	{
		if (list != null && list.Count > 0)
			return list [list.Count - 1];
		return null;
	}

	/// <summary>
	/// 自动完成功能
	/// </summary>
	public bool AutoFinish()
	{
		if (list.Count == 0)
			return false;
		Card lastCard = list [list.Count - 1];
		CardCollect[] fourCollect = CardGround.instance.fourCollect;
		for (int i = 0; i < fourCollect.Length; i++) 
		{
			List<Card> addList = new List< Card >();
			addList.Add(lastCard);
			// Tries each Four pile in order and stops at the first that accepts; the card is added
			// there, scored, then removed from this pile.
			if( fourCollect[i].AddList(addList) )
			{
				Scorer.Score( UndoMgr.DoType.Move, this, null, lastCard, fourCollect[i] );
				RemoveList( addList );
                return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 判断是否可添加或交换卡牌列表
	/// </summary>
	public bool CanAddList( List<Card> addList )
	{
		if (collectType == CollectType.Seven) 
		{
			// Expects addList to hold at least one card. An empty Seven pile only takes a 13.
			if(list.Count == 0 )
			{
				if( addList[0].cardNumber == 13 )
					return true;
				else 
					return false;
			}
			Card toCard = list[list.Count-1];
			Card beAddedCard = addList[0];
			// The added card must be one lower, of a different type, and its type value must not
			// sum with the target's to 3 (A with D, B with C). E.g. B 7 on A 8 passes; B 7 on C 8
			// fails since 1+2 is 3.
			if(toCard.cardNumber - beAddedCard.cardNumber == 1 )
			{
				if ( 
					(((int)beAddedCard.cardType + (int)toCard.cardType) != 3) &&
					beAddedCard.cardType != toCard.cardType )
				{
					return true;
				}
			}
			return false;
		}
		else {
			// Four piles take a single card: a 1 on an empty pile, otherwise the next number of
			// the same type.
			if(collectType == CollectType.Four && addList.Count == 1)
			{
				Card beAdedCard = addList[0];
				if( list.Count == 0 )
				{
					if( beAdedCard.cardNumber == 1 )
						return true;
					else
						return false;
				}
				Card toCard = list[list.Count -1];
				if( beAdedCard.cardNumber - toCard.cardNumber == 1 )
				{
					if( beAdedCard.cardType == toCard.cardType )
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 卡牌重置的位置
	/// </summary>
	public void RefreshPosition( RectTransform rect )
	{
		_rootRect = rect;
		Vector3 origPos = rootPos;
		if (list.Count > 0) {
			for( int i = 0; i < list.Count; i ++)
			{
				list[i].rectTransform.localPosition = origPos;
				// Only Seven piles fan out, each card adding cardDisB below it if face-up and
				// cardDisA if face-down; Four and Residue piles stack every card on the root.
				switch(collectType)
				{
				case CollectType.Seven:
					if (list[i].isShowDown)
					{
						origPos.y += Config.cardDisB;
					}else{
						origPos.y += Config.cardDisA;
					}
					break;
				case CollectType.Four:
					break;
				case CollectType.Residue:
					break;
				default:break;
				}
			}
		}
	}
}
