/*
 * Finds one legal move to suggest and flashes this object's image over that card. When no move
 * exists but the residue still holds cards, it flashes over the residue anchor instead; otherwise
 * it opens a notice. A coroutine started in Start counts down from 7 seconds while hinting is on.
 * When the count expires with hintModel 2, Hint runs automatically. hintModel 0 turns hints off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardHint : MonoBehaviour
{
	public static CardHint instance;
	private float _autoHintTime;
	private bool hinting = false;
	private float autoHintTime = 7;
	void Start()
	{
		instance = this;
		StartCoroutine(AutoHint());
	}

	public void StartHint()
	{
		_autoHintTime = autoHintTime;
		hinting = true;
	}

	public void StopHint()
	{
		hinting = false;
	}

	/// <summary>
	/// Checks moves in a fixed order and returns the card to move: a tableau top card to a
	/// foundation, then a revealed run from one column to another, then the current residue card to
	/// a foundation and then to a column.
	/// </summary>
	private Card GetHintCard()
	{
		CardCollect[] sevens = CardGround.instance.sevenCollect;
		CardCollect[] fours = CardGround.instance.fourCollect;
		ResidueCardCollect residue = CardGround.instance.residueCollect;
		if (CardGround.instance.allCard == null || CardGround.instance.allCard.Count == 0)
		{
            return null;
		}
		//remove card to 4group
		for (int i = 0; i < sevens.Length; i++)
		{
			Card card = sevens[i].GetLast();
			if (card != null)
			{
				List<Card> dragList = sevens[i].GetDragList(card);
				for (int j = 0; j < fours.Length; j++)
				{
					if (fours[j].CanAddList(dragList))
					{
						return card;
					}
				}
			}
		}
		//remove card move to others
		for (int i = 0; i < sevens.Length; i++)
		{
			List<Card> curList = sevens[i].cList;
			// A column whose first card is a revealed 13 is skipped entirely, so none of its runs
			// is offered.
			if (curList.Count > 0 && curList[0].isShowDown && curList[0].cardNumber == 13)
			{
				continue;
			}
			for (int j = 0; j < sevens.Length; j++)
			{
				if (i == j)
				{
					continue;
				}
				// Walks down from the top card and stops at the first hidden card, so each
				// candidate is the run from curList[k] to the top.
				for (int k = curList.Count - 1; k >= 0; k--)
				{
					if (!curList[k].isShowDown)
					{
						break;
					}
					List<Card> dragList = sevens[i].GetDragList(curList[k]);
					if (sevens[j].CanAddList(dragList))
					{
						return curList[k];
					}
				}
			}
		}
		//remove residue
		Card residueCard = residue.CurCard();
		if (residueCard != null)
		{
			List<Card> tempList = new List<Card>();
			tempList.Add(residueCard);
			//residue -> 4 group
			for (int j = 0; j < fours.Length; j++)
			{
				if (fours[j].CanAddList(tempList))
				{
					return residueCard;
				}
			}
			//residue -> 7 group
			for (int i = 0; i < sevens.Length; i++)
			{
				if (sevens[i].CanAddList(tempList))
				{
					return residueCard;
				}
			}
		}

		return null;
	}

	public void Hint()
	{
        Debug.Log("提示出现");
        // Also returns while a UI_Setting instance exists.
        if(SettingCtr.instance.GetUserData().hintModel == 0 || UI_Setting.instance)
        {
            return;
        }
        Card card = GetHintCard();
		if (card)
		{
			// The object must be active before StartCoroutine, which fails on an inactive
			// GameObject.
			gameObject.SetActive(true);
            Debug.Log("hint card " + card.name);
            StartCoroutine(HeighLight(card.transform.position));
		}
		else if (CardGround.instance.residueCollect != null && CardGround.instance.residueCollect.cList.Count > 0)//hint over residue
		{
            gameObject.SetActive(true);
            Debug.Log("Hint rootpos ");
            StartCoroutine(HeighLight(CardGround.instance.residuePos.transform.position));
        }
        else if(SettingCtr.instance.GetUserData().hintModel > 0)
        {
            ViewBase<UI_Hint>.Open(null, LanguageMgr.GetlanguageText("tips"), LanguageMgr.GetlanguageText("hintTips"), LanguageMgr.GetlanguageText("ok"));
			StopHint();
        }

		// Any hint, shown or not, restarts the auto-hint countdown.
		RestTimer();
	}

	public void RestTimer()
	{
		_autoHintTime = autoHintTime;
	}

	private IEnumerator HeighLight(Vector3 pos)
	{
        SoundMgr.instance.Play(SoundMgr.SoundType.Hint);
		transform.position = pos;
		Image image = transform.GetComponent<Image>();

		Color color = image.color;
		float time = 0;
		// time grows 3.6 per second and stops at 4, after about 1.1 seconds. sin(time·π) is
		// positive for time in 0–1 and 2–3, which gives two pulses. Alpha is zeroed at the end.
		while ((time += Time.deltaTime * 3.6f) < 4)
		{
			color.a = Mathf.Sin(time * Mathf.PI);
			image.color = color;
			yield return null;
		}
		color.a = 0;
		image.color = color;
	}

	private IEnumerator AutoHint()
	{
		RestTimer();
		while (true)
		{
			if (hinting)
			{
				// On expiry the countdown restarts whether or not hintModel 2 triggers a hint.
				if ((_autoHintTime -= Time.deltaTime) < 0)
				{
					RestTimer();
                    if(SettingCtr.instance.GetUserData().hintModel == 2)
                    {
                        Hint();
                    }
				}
			}
			yield return null;
		}
	}
}
