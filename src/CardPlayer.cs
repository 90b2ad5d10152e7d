/*
 * Starts, restarts and stops a solitaire deal, and forwards in-game commands such as drawing,
 * undo, hint and the two finish modes to CardGround, UndoMgr and other singletons. Each start
 * method clears the ground and asks CardGround for a new suit of cards in the chosen mode. It then
 * resets the UI through UI_Main.OnStartGame and runs two coroutines side by side: one fills the
 * seven columns with 28 cards, the other moves 24 cards into the residue pile. The column picks of
 * a fresh deal are recorded in restartGameDealDataCache so that RestartGame can replay the same
 * column order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's first Start has run.
    /// </summary>
    public static CardPlayer instance;
    /// <summary>
    /// Column index of each card dealt to the seven columns, in dealing order. It is filled only on
    /// a non-restart deal and read back in the same order by a restart; empty means there is
    /// nothing to restart.
    /// </summary>
    public List<int> restartGameDealDataCache = new List<int>();

    private void Start()
    {
        instance = this;
    }

    /// <summary>
    /// 随机模式
    /// </summary>
    public void RandomGame()
    {
        restartGameDealDataCache.Clear();
        SettingCtr.instance.gameType = SettingCtr.GameType.Random;
        CardGround.instance.ClearGround();
        float alivePercent = SettingCtr.instance.GetUserData().alive; 
        // alive is the chance of an Alive-style deal while gameType stays Random. With alive 0.3,
        // a roll of 0.5 exceeds it and gives a Random deal, so about 30% of these games get the
        // Alive ordering.
        CardGround.instance.GenerateSuitCard(true, Random.Range(0f, 1f) > alivePercent ? SettingCtr.GameType.Random : SettingCtr.GameType.Alive);
        UI_Main.instance.OnStartGame(0,1);
        DealCard();
    }

    /// <summary>
    /// 生存模式
    /// </summary>
    public void AliveGame()
    {
        restartGameDealDataCache.Clear();

        SettingCtr.instance.gameType = SettingCtr.GameType.Alive;
        CardGround.instance.ClearGround();
        CardGround.instance.GenerateSuitCard(true, SettingCtr.GameType.Alive);
        UI_Main.instance.OnStartGame(0, 1);
        DealCard();
    }

    /// <summary>
    /// 挑战模式
    /// </summary>
    /// <param name="timeLength"></param>
    /// <param name="addvalue"></param>
    public void ChallengeGame(int timeLength = 0, int addvalue = 1)
    {
        restartGameDealDataCache.Clear();

        SettingCtr.instance.gameType = SettingCtr.GameType.Challenge;
        CardGround.instance.ClearGround();
        CardGround.instance.GenerateSuitCard(true, SettingCtr.GameType.Challenge);
        UI_Main.instance.OnStartGame(timeLength, addvalue);
        // Clears the undo flag and refreshes the undo state for the new challenge.
        UndoMgr.isUndo = false;
        UndoMgr.ChangeUndoState();

        TurnCardManager.instance.TurnCard(3,0);
        DealCard();
    }

    /// <summary>
    /// 当前局重新开始游戏
    /// </summary>
    public void RestartGame()
    {
        // Without a recorded column order there is no deal to replay, so the restart does nothing.
        if (restartGameDealDataCache.Count == 0)
        {
            return;
        }
        CardGround.instance.ClearGround();
        // The first argument is false here, while every start method passes true.
        CardGround.instance.GenerateSuitCard(false, SettingCtr.GameType.Alive);
        UI_Main.instance.OnStartGame(0, 1);

        // Replays the recorded column indices instead of picking columns at random.
        DealCard(true);
    }

    /// <summary>
    /// 终止游戏
    /// </summary>
    public void StopGame()
    {
        // Zeroes score, time and move count and drops the restart record before the UI shows the
        // end of the game.
        UI_Main.instance.Score = 0;
        UI_Main.instance.Time = 0;
        UI_Main.instance.MoveCount = 0;
        restartGameDealDataCache.Clear();
        CardGround.instance.ClearGround();
        UI_Main.instance.OnEndGame();
    }

    /// <summary>
    /// 判断剩余牌操作模式，进行翻几张的操作.
    /// </summary>
    public void ResidueCollectNext()
    {
        // card3 selects turning three cards; otherwise one card is turned.
        if (SettingCtr.instance.GetUserData().card3) 
        {
            ResidueCollectNext3();
        }
        else
        { 
            ResidueCollectNext1();
        }

        SoundMgr.instance.Play(SoundMgr.SoundType.MoveCard);
        // A draw counts as an undoable step, so the undo state is switched on after it.
        UndoMgr.isUndo = true;
        UndoMgr.ChangeUndoState();
    }

    public void ResidueCollectNext1()
    { 
        if (CardGround.instance.residueCollect != null)
        { 
            //数据作用1张
            CardGround.instance.residueCollect.Next1();
        }
    }

    public void ResidueCollectNext3()
    { 
        if (CardGround.instance.residueCollect != null)
        { 
            //数据作用3张
            CardGround.instance.residueCollect.Next3();
        }
    }

    public  void UnDo()
    { 
        UndoMgr.Undo();
    }

    /// <summary>
    /// 提示
    /// </summary>
    public void HelpHint()
    {
        CardGround.instance.Hint();
    }

    /// <summary>
    /// 自动完成
    /// </summary>
    public void AutoFinish()
    { 
        CardGround.instance.Autofinish();
    }

    public void ManulFinish()
    { 
        CardGround.instance.ManulFinish();
    }

    private void DealCard(bool isRestart = false)
    {
        SoundMgr.instance.Play(SoundMgr.SoundType.DealCard);
        //发牌
        StartCoroutine(DealCardSevenColumn(isRestart));
        // Both coroutines start in the same frame and each waits at least a frame per card, so the
        // columns and the residue pile fill together.
        StartCoroutine(DealCardRresidu());
    }

    /// <summary>
    /// Column i (0-based) takes i + 1 cards, giving 1 + 2 + ... + 7 = 28. A random pick of a column
    /// that is already full is skipped without counting, so the loop ends only after 28 successful
    /// placements. A restart reads the next recorded index instead of rolling.
    /// </summary>
    private IEnumerator DealCardSevenColumn(bool isRestart)
    {
        int restartIndx = 0;
        int count = 28;
        while (count > 0)
        {
            int sidx = Random.Range(0, 7);
            if (isRestart)
            {
                sidx = restartGameDealDataCache[restartIndx++];
            }
            List<Card> cList = CardGround.instance.sevenCollect[sidx].cList;

            // True while the column still has room: column 3 accepts cards until it holds 4.
            if(cList.Count < sidx + 1)
            {
                if (!isRestart)
                {
                    // Only placements that succeed are recorded, so a replay never meets a full
                    // column and reads exactly 28 entries.
                    restartGameDealDataCache.Add(sidx);
                }

                Card card = CardGround.instance.GetNextCard(false);
                // Waits one frame before placing each card, so the deal appears card by card.
                yield return null;
                //显示牌
                if (cList.Count == sidx)
                {
                    // Only the card that completes its column is turned face up. Column 3 shows
                    // its card when it already holds 3 before the add.
                    card.ShowDown(Config.showDownSpeed);
                }
                CardGround.instance.sevenCollect[sidx].AddDirect(card, Config.cardDisA);
                count--;
            }
        }

        Debug.Log("deal card 28 done");
    }

    /// <summary>
    /// Moves 24 cards into the residue pile, waiting a frame before and after each one, so it takes
    /// 48 frames.
    /// </summary>
    private IEnumerator DealCardRresidu()
    {
        int count = 24;
        //24张牌虚拟发牌
        for (int i = 0; i < count; i++)
        {
            Card card = CardGround.instance.GetNextCard(true);
            yield return null;
            CardGround.instance.residueCollect.AddDirect(card, Config.cardDisC);
            yield return null;
        }
    }
}
