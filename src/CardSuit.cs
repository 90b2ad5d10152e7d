/*
 * Builds the order of one 52-card deal as two stacks: 24 cards for the residue pile and 28 for the
 * seven columns. The 24 are drawn at random from the full deck. The remaining 28 are then taken
 * one suit at a time, from the high end of a suit in Random mode and from the low end in Alive and
 * Challenge modes. A pending order stored on GameControler replaces both stacks once. Copies kept
 * at construction let Reset replay the same deal, and GetNext24 and GetNext28 hand out cards from
 * the end of each stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardSuit
{
    /// <summary>
    /// Dealing stacks; cards are taken from the end, so the last card added is dealt first.
    /// </summary>
    private List<GCard> list28;
    /// <summary>
    /// Copies of the stacks as built, used by Reset.
    /// </summary>
    private List<GCard> bk_list28;
    private List<GCard> list24;
    private List<GCard> bk_list24;

    public CardSuit(SettingCtr.GameType gameType)
    {
        //按花色生成52张牌
        List<List<GCard>> suits = new List<List<GCard>>();
        for (int suitIdx = 0; suitIdx < 4; suitIdx++)
        {
            suits.Add(new List<GCard>());
            // Each suit list starts in ascending order from 1 to 13, and later removals keep that
            // order.
            for (int number = 1; number <= 13; number++)
            {
                suits[suitIdx].Add(new GCard() { type = (Card.CardType)suitIdx, number = number });
            }
        }

        //剩余牌24张，随机抽取
        list24 = new List<GCard>();
        // Picks a random non-empty suit, then a random card within it. The inner retry loop always
        // ends because at least 28 cards are still left in the deck.
        while (list24.Count < 24)
        {
            int suitIdx = Random.Range(0, 4);
            while (suits[suitIdx].Count == 0)
            {
                suitIdx = Random.Range(0, 4);
            }
            int cardIdx = Random.Range(0, suits[suitIdx].Count);
            GCard card = suits[suitIdx][cardIdx];
            suits[suitIdx].RemoveAt(cardIdx);
            list24.Add(card);
        }

        //七列28张
        list28 = new List<GCard>();
        switch (gameType)
        {
            case SettingCtr.GameType.Random:
                // Exactly 28 cards remain after the 24 are drawn, so this loop empties every suit.
                // Each step takes the highest remaining number of a random non-empty suit.
                while (list28.Count < 28)
                {
                    List<GCard> suit = suits[Random.Range(0, 4)];
                    while (suit.Count == 0)
                    {
                        suit = suits[Random.Range(0, 4)];
                    }
                    GCard card = suit.Last();
                    suit.RemoveAt(suit.Count - 1);
                    list28.Add(card);
                }
                break;
            case SettingCtr.GameType.Challenge:
            case SettingCtr.GameType.Alive:
                // Same as above, but each step takes the lowest remaining number. Later cards of a
                // suit are therefore higher, and because the stack is popped from the end, they
                // are dealt first.
                while (list28.Count < 28)
                {
                    List<GCard> suit = suits[Random.Range(0, 4)];
                    while (suit.Count == 0)
                    {
                        suit = suits[Random.Range(0, 4)];
                    }
                    GCard card = suit[0];
                    suit.RemoveAt(0);
                    list28.Add(card);
                }
                break;
        }

        // A match deals the portal's order, which GameControler.LoadDealAndPlay() has just fetched.
        if (GameControler.instance && GameControler.instance.list24 != null && GameControler.instance.list24.Count > 0)
        {
            // The fetched lists are used directly and GameControler's references are cleared, so
            // each fetched order feeds a single construction.
            list24 = GameControler.instance.list24;
            list28 = GameControler.instance.list28;
            GameControler.instance.list24 = GameControler.instance.list28 = null;
        }

        // Copied, so dealing from list24 and list28 never empties the backups.
        bk_list24 = new List<GCard>(list24);
        bk_list28 = new List<GCard>(list28);
    }

    /// <summary>
    /// 恢复本局的发牌顺序
    /// </summary>
    public void Reset()
    {
        // Makes fresh copies each time, so Reset can replay the deal any number of times.
        list28 = new List<GCard>(bk_list28);
        list24 = new List<GCard>(bk_list24);
    }

    /// <summary>
    /// Removes and returns the last card, or null once the stack is empty.
    /// </summary>
    public GCard GetNext24()
    {
        if (list24.Count > 0)
        {
            GCard card = list24[list24.Count - 1];
            list24.RemoveAt(list24.Count - 1);
            return card;
        }
        return null;
    }

    /// <summary>
    /// Same as GetNext24 but for the column stack; it also logs the count when the stack is empty.
    /// </summary>
    public GCard GetNext28()
    {
        if (list28.Count > 0)
        {
            GCard card = list28[list28.Count - 1];
            list28.RemoveAt(list28.Count - 1);
            return card;
        }
        Debug.Log(list28.Count + "---------------------------");
        return null;
    }

    public class GCard
    {
        public Card.CardType type;
        public int number;
    }

    /// <summary>
    /// Holds the two stacks passed in, behind getter and setter pairs.
    /// </summary>
    [System.Serializable]
    public class CardOrderResult
    {
        private List<GCard> bk_list24;
        private List<GCard> bk_list28;

        public CardOrderResult(List<GCard> bk_list24, List<GCard> bk_list28)
        {
            this.bk_list24 = bk_list24;
            this.bk_list28 = bk_list28;
        }

        public List<GCard> getBk_list24()
        {
            return bk_list24;
        }

        public void setBk_list24(List<GCard> bk_list24)
        {
            this.bk_list24 = bk_list24;
        }

        public List<GCard> getBk_list28()
        {
            return bk_list28;
        }

        public void setBk_list28(List<GCard> bk_list28)
        {
            this.bk_list28 = bk_list28;
        }

        public string toString()
        {
            return "CardOrderResult{bk_list24=" + bk_list24 + ", bk_list28=" + bk_list28 + '}';
        }

        private static long serialVersionUID = -8535810285579653544L;
    }
}
