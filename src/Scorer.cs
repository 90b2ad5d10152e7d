/*
 * Updates the move count and the score shown by UI_Main after each move or undo, using the scoring
 * model from the user settings. The models are 0 for none, 1 for standard, 2 for a total set from
 * the cards in the Four piles, and 3 for cumulative. Standard mode weights moves into the Four
 * piles by card number through GetScoreByCard. A separate entry point scores moves made while
 * finishing automatically or by hand.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scorer
{
    /// <summary>
    /// For Move calls, from and to must be non-null, because their collect types are read. A
    /// non-null showdownCard means the move turned a card face up. Every call adds one move, undos
    /// included.
    /// </summary>
    public static void Score(UndoMgr.DoType doType, CardCollect from, Card showdownCard = null, Card curMoveCard = null, CardCollect to = null, List<Card> list = null, bool isUndo = false)
    {
        // A missing card is only logged, and scoring continues with a card value of 0.
        if (curMoveCard == null)
        {
            Debug.LogError("没有拿到牌");
        }

        UI_Main.instance.MoveCount++;
        int scoreMode = SettingCtr.instance.GetUserData().scoreModel;
        int baseScore = GetScoreByCard(curMoveCard);
        switch (scoreMode)
        {
            case 0://无计分模式
                break;
            case 1://标准得分模式
                    int score = 0;
                    if (doType == UndoMgr.DoType.Move)
                    {
                        if (from.collectType == CardCollect.CollectType.Seven && to.collectType == CardCollect.CollectType.Four)//底牌1
                        {
                            // A 5 moved from a Seven pile to a Four pile scores 160 - 50 - 20 =
                            // 90, plus 20 if a card was turned up.
                            score = baseScore - 20;
                        }
                        if (from.collectType == CardCollect.CollectType.Residue && to.collectType == CardCollect.CollectType.Four)//剩余牌2
                        {
                            score = baseScore;
                        }
                        if (from.collectType == CardCollect.CollectType.Residue && to.collectType == CardCollect.CollectType.Seven)//剩余牌3
                        {
                            score = 20;
                        }
                        if (showdownCard != null)//翻牌加分
                        {
                            score += 20;
                        }

                        // A move from a Four pile back to a Seven pile replaces any earlier value,
                        // including the turn-up bonus: a 5 costs 20 - 110 = -90.
                        if (!isUndo && from.collectType == CardCollect.CollectType.Four && to.collectType == CardCollect.CollectType.Seven)//吐出来
                        {
                            score = 20 - baseScore;
                        }
                    }

                    // Undo negates whatever the rules above produced for the given piles and card.
                    if (isUndo)
                    {
                        score = -score;
                    }
                    //******分数累加
                    UI_Main.instance.Score += score;
                break;
            case 2://竞速得分模式
                if (doType == UndoMgr.DoType.Move)
                {
                    // The score is set, not added. It starts at -52 and gains 5 for each card in
                    // the Four piles, so 10 cards there give -2 and all 52 give 208.
                    int decScore = -52;
                    foreach (CardCollect c4 in CardGround.instance.fourCollect)
                    {
                        decScore += c4.cList.Count * 5;
                    }
                        
                    UI_Main.instance.Score = decScore;
                }
                break;
            case 3://累计得分模式
                    int score4 = 0;
                    if (doType == UndoMgr.DoType.Move)
                    {
                        if (from.collectType == CardCollect.CollectType.Seven || from.collectType == CardCollect.CollectType.Residue)
                        {
                            if (to.collectType == CardCollect.CollectType.Four)
                            {
                                score4 = 10;
                            }
                        }
                        if (from.collectType == CardCollect.CollectType.Residue && to.collectType == CardCollect.CollectType.Seven)//剩余牌
                        {
                            score4 = 5;
                        }
                        if (showdownCard != null)//翻牌加分
                        {
                            score4 += 5;
                        }

                        if (!isUndo && from.collectType == CardCollect.CollectType.Four && to.collectType == CardCollect.CollectType.Seven)//吐出来
                        {
                            score4 = -15;
                        }
                    }

                    if (isUndo)
                    {
                        // An undo costs 2 on top of the reversal: undoing a 10-point move gives
                        // -12, and undoing a move worth 0 gives -2.
                        score4 = -score4 - 2;
                    }

                    UI_Main.instance.Score += score4;
                    break;
        }
    }

    private static int GetScoreByCard(Card curMoveCard)
    {
        if (curMoveCard == null)
        {
            return 0;
        }

        // The value is 160 minus 10 times the number, so an Ace (1) is worth 150 and a King (13)
        // is worth 30.
        return 16 * 10 - curMoveCard.cardNumber * 10;
    }

    public static void AddStandrdScore(int score)
    {
        UI_Main.instance.Score += score;
    }

    //自动完成，自己手动完成计算分数方式
    public static void AddScoreAndMoveTimesOnsAutoFinish()
    {
        // Only modes 1 and 2 add points, 10 and 5 per card; the move count rises in every mode.
        int scoreMode = SettingCtr.instance.GetUserData().scoreModel;
        switch (scoreMode)
        {
            case 0://无计分模式
                break;
            case 1://标准得分模式
                UI_Main.instance.Score += 10;
                break;
            case 2://竞速得分模式
                UI_Main.instance.Score += 5;
                break;
            case 3://累计得分模式
                break;
        }
        //累加移动步数
        UI_Main.instance.MoveCount++;
    }
}
