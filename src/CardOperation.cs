/*
 * Handles drags and clicks on one card; CardGround adds it to every card it creates. The first
 * drag event on a revealed card takes the card and everything above it as the drag list. It raises
 * them above the other cards and marks the followers. Later events move the lead card and stack
 * the rest beneath it. On release, CardGround picks a target: a legal drop moves the cards and
 * records undo, and any other drop tweens them back. A click tries each foundation and shakes the
 * cards when none accepts them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardOperation : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler
{
	private Card card;

	private Vector2 offset;
	private Vector3 curPos;

	private bool isDrag = false;
	private bool isFollowDrag = false;
	private bool isSettingPos = false;
	private Vector3 cachePos;
	private List<Card> curDragList;
    /// <summary>
    /// Static, so it is shared by every card: a click on any card blocks clicks on all cards for
    /// 0.3 s.
    /// </summary>
    private static bool clickIntervalTime;
	void Start()
	{
		card = GetComponent<Card>();
	}

	public void OnDrag(PointerEventData eventData)
	{
        if(Input.touchCount > 1)
        {
            return;
        }
		if (!CanOperation())
		{
			return;
        }
       
        // A drag starts only on a revealed card that is not already following another drag.
        // Followers get isFollowDrag, so their own drag events do nothing while the lead card
        // moves them.
        if (!isDrag && !isFollowDrag && card.isShowDown)
		{
			curDragList = card.cardCollect.GetDragList(card);

			for (int i = 0; i < curDragList.Count; i++)
			{
				curDragList[i].StopShake();
				// Rising indices move each dragged card after the ones before it, so the dragged
				// stack draws on top in list order.
				curDragList[i].transform.SetSiblingIndex(52 + i);
				if (i > 0)
				{
					curDragList[i].GetComponent<CardOperation>().isFollowDrag = true;
				}
			}
			cachePos = card.rectTransform.localPosition;
			curPos = card.rectTransform.localPosition;

			Vector2 localpos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(CardGround.instance.rectTransform, eventData.position, eventData.pressEventCamera, out localpos);
			// offset keeps the grabbed point of the card under the pointer.
			offset = new Vector2(localpos.x - curPos.x, localpos.y - curPos.y);


			isDrag = true;
		}

		if (isDrag)
		{
			Vector2 localpos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(CardGround.instance.rectTransform, eventData.position, eventData.pressEventCamera, out localpos);
			curPos.x = localpos.x - offset.x;
			curPos.y = localpos.y - offset.y;
			card.rectTransform.localPosition = curPos;
			// Each follower sits one cardDisB further along y than the previous card, matching its
			// spacing in a column.
			for (int i = 1; i < curDragList.Count; i++)
			{
				curPos.y += Config.cardDisB;
				curDragList[i].rectTransform.localPosition = curPos;
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (isDrag)
		{
			// The source is read before AddList so it is still known after the move.
			var originCollect = card.cardCollect;
			var targetCollect = CardGround.instance.GetTagetCollect(curDragList);
			if (targetCollect != null && targetCollect.AddList(curDragList))
			{
				//successful
				originCollect.RemoveList(curDragList);
				// Reveals the source's new last card; the undo record keeps it so the move can be
				// reversed.
				Card resultCard = originCollect.ShowDownLast();
				UndoMgr.Do(UndoMgr.DoType.Move, originCollect, resultCard, card, targetCollect, curDragList);
			}
			else
			{
				//restore
				for (int i = 0; i < curDragList.Count; i++)
				{
					// Each SetPos ends with ClearDragState, which also frees the followers.
					curDragList[i].cardOperation.SetPos(cachePos);
					cachePos.y += Config.cardDisB;
				}
			}

			isDrag = false;
		}
	}

    void ResetClickIntervalTime()
    {
        clickIntervalTime = false;
    }

	public void OnPointerClick(PointerEventData eventData)
	{
        if(clickIntervalTime)
        {
            return;
        }
        // The interval starts before the other checks, so even a rejected click blocks further
        // clicks for 0.3 s.
        clickIntervalTime = true;
        Invoke("ResetClickIntervalTime", 0.3f);
        if(Input.touchCount > 1 || card.isShak || isSettingPos)
        {
            return;
        }
		if (!CanOperation() || !card.isShowDown || isDrag)
		{
			return;
		}

		curDragList = card.cardCollect.GetDragList(card);
		var originCollect = card.cardCollect;
		var targetCollects = CardGround.instance.fourCollect;
		bool moveOver = false;
		for (int i = 0; i < targetCollects.Length; i++)
		{
			// The first foundation that accepts the cards takes them.
			if (targetCollects[i] != null && targetCollects[i].AddList(curDragList))
			{
				Debug.LogError("card: " + card.cardNumber + "originCollect： " + originCollect.collectType +
                    "  allTargetCollect: " + targetCollects[i].collectType);	
                originCollect.RemoveList(curDragList);
				Card resultCard = originCollect.ShowDownLast();
				UndoMgr.Do(UndoMgr.DoType.Move, originCollect, resultCard, card, targetCollects[i], curDragList);
				SetSiblingIndexToTop(curDragList);
				moveOver = true;
				break;
			}
		}
		if (!moveOver)
		{
			curDragList.ForEach(c =>
			{
				c.Shake();
			});
            SoundMgr.instance.Play(SoundMgr.SoundType.Dou);
		}
	}

	private void SetSiblingIndexToTop(List<Card> list)
	{
		// Example: three cards get indices 49, 50 and 51, the last three of 52, so the moved stack
		// draws above the rest.
		int begin = 52 - list.Count;
		for (int i = 0; i < list.Count; i++)
		{
			list[i].transform.SetSiblingIndex(begin + i);
		}
	}

	private bool CanOperation()
	{

		if (isSettingPos)
		{
			return false;
		}
		// A residue card can be moved only while it is the current waste card.
		if (card.cardCollect is ResidueCardCollect && !(card.cardCollect as ResidueCardCollect).CanDrag(card))
		{
			return false;
		}
		return true;
	}

	public void SetPos(Vector3 pos, Action onFinish = null)
	{
		// Input stays blocked until the tween's callback runs.
		isSettingPos = true;
        if (onFinish == null)
        {
            onFinish = ClearDragState;
        }
		Tween.TweenPosition(card.rectTransform, pos, Config.dealCardMoveSpeed, onFinish);
	}

    public void ClearDragState()
    {
        isDrag = false;
        isFollowDrag = false;
        isSettingPos = false;
    }
}
