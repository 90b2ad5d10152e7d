/*
 * Keeps the history of card actions for a game and reverses the latest one. Do records each
 * action, updates the score, resets the hint timer and plays a sound; only Move actions turn the
 * undo button on. Undo pops the last record, puts its cards back, scores the action again with the
 * reverse flag and counts the undo. The button then stays off until the next move, so one undo is
 * allowed per move. Clear empties the history and resets the counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UndoMgr{

    /// <summary>
    /// One recorded action: the source and target piles, the moved cards, the card turned face up
    /// by the move and the chosen card.
    /// </summary>
    public class DoData
    {
        public DoType doType;

        public CardCollect from;
        public CardCollect to;
        public List<Card> list;

        public Card showdownCard;
        public Card curMoveCard;

        public DoData(DoType doType, CardCollect from, Card showdownCard = null, Card curMoveCard = null, CardCollect to = null, List<Card> list = null)
        {
            this.doType = doType;
            this.from = from;
            this.showdownCard = showdownCard;
            this.curMoveCard = curMoveCard;
            this.to = to;
            if (list != null)
                this.list = new List<Card>(list);

        }
    }

    public enum DoType
    {
        TurnNext = 0,
        TurnNext3,
        Move,
    }

    public static int undoCount;
    public static bool isUndo;

    public static  List<DoData> doList = null;
    public static void Do(DoType doType, CardCollect from, Card showdownCard = null, Card curChooseCard = null, CardCollect to = null, List<Card> list = null)
    {
        if (doList == null)
            doList = new List<DoData>();
        var data = new DoData(doType, from, showdownCard, curChooseCard, to, list);
        doList.Add(data);

        Scorer.Score(doType, from, showdownCard, curChooseCard, to, list);
        CardHint.instance.RestTimer();

        // The Shou sound plays when cards enter a Four pile from a pile of another type; every
        // other action uses the move sound.
        if (to != null && to.collectType == CardCollect.CollectType.Four && from != null && from.collectType != to.collectType)
        {
            SoundMgr.instance.Play(SoundMgr.SoundType.Shou);
        }
        else
        {
            SoundMgr.instance.Play(SoundMgr.SoundType.MoveCard);
        }

        if (doType == DoType.Move)
        {
            isUndo = true;
            ChangeUndoState();
        }
    }

    static System.Action<DoData> ff;

    public static void Undo()
    {
        // isUndo is cleared and the button turned off before the empty check, so an empty history
        // also leaves the button off.
        if (!isUndo) return;
        isUndo = false;
        ChangeUndoState();
        if (doList == null || doList.Count == 0)
            return;
        // The last record is undone whatever its type, so a TurnNext done after a move is the
        // action that gets reversed.
        DoData data = doList[doList.Count - 1];
        switch (data.doType)
        {
            case DoType.Move:
                // Cards taken from the residue pile go back with Insert, which takes one card. For
                // other moves, the cards leave the target, the card the move flipped is turned
                // back after 0.3 s, and the cards rejoin the source pile.
                if (data.from is ResidueCardCollect)
                {
                    if (data.list.Count != 1)
                    {
                        Debug.LogError("Undo list data is wrong!");
                    }
                    (data.from as ResidueCardCollect).Insert(data.list[0]);
                    data.to.RemoveList(data.list);
                }
                else
                {
                    data.to.RemoveList(data.list);
                    if (data.showdownCard != null)
                        data.showdownCard.InvertShowDownDelay(0.3f);
                    data.from.AddList(data.list, true);
                }
                // Moved cards take the last of 52 sibling slots so they draw above the rest; three
                // cards get 49, 50 and 51.
                var index = 52 - data.list.Count;
                for (int i = 0; i < data.list.Count; i++)
                {
                    data.list[i].transform.SetSiblingIndex(index + i);
                }
                break;

            case DoType.TurnNext:
                (data.from as ResidueCardCollect).Previous();
                break;
            case DoType.TurnNext3:
                (data.from as ResidueCardCollect).Previous3();
                break;

        }
        doList.RemoveAt(doList.Count - 1);
        CardHint.instance.RestTimer();
        // Scored with the reverse flag set, using the data from the removed record.
        Scorer.Score(data.doType, data.from, data.showdownCard, data.curMoveCard, data.to, data.list, true);
        undoCount++;
    }

    public static void Clear()
    {
        if (doList != null)
        {
            doList.ForEach((dd) =>
            {
                dd.list = null;
            });
            doList.Clear();
        }


        undoCount = 0;
    }


    public static void ChangeUndoState()
    {
        // The undoOff and undoOn images under unDoObj show whichever state isUndo holds.
        GameControler.instance.unDoObj.transform.Find("undoOff").GetComponent<Image>().enabled = !isUndo;
        GameControler.instance.unDoObj.transform.Find("undoOn").GetComponent<Image>().enabled = isUndo;
    }
}
