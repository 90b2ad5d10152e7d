/*
 * Plays the win animation over all cards on the table. Each card is sent to a random anchor from
 * p, one card per frame. After a 0.3 s pause, the cards are gathered in reverse order onto this
 * object's position and flipped. Start registers the instance and hides it until StartAnima shows
 * it, and it hides itself again after the callback has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class WinAnimation : MonoBehaviour
{
    public static WinAnimation instance;
    public RectTransform[] p;

    void Start()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void StartAnima(Action onFinish)
    {
        // The object has to be active before StartCoroutine, because a coroutine cannot start on
        // an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(Anima(CardGround.instance.allCard, onFinish));
    }
    Vector3 GetGroundPos(RectTransform rt)
    {
        // Converts the anchor's world position into CardGround's local space.
        return CardGround.instance.rectTransform.InverseTransformPoint(rt.position);
    }
    IEnumerator Anima(List<Card> list, Action onFinish)
    {
        SoundMgr.instance.Play(SoundMgr.SoundType.DealCard);
        for (int i = 0; i < list.Count; i++)
        {

            list[i].cardOperation.SetPos(GetGroundPos(p[UnityEngine.Random.Range(0, p.Length)]));
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        SoundMgr.instance.Play(SoundMgr.SoundType.DealCard);
        for (int i = list.Count - 1; i >= 0; i--)
        {
            list[i].cardOperation.SetPos(GetGroundPos(GetComponent<RectTransform>()));
            list[i].InvertShowDownDelay(0.3f);
            yield return null;
        }

        yield return null;
        if (onFinish != null)
            onFinish();
        gameObject.SetActive(false);
    }
}
