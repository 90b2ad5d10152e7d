/*
 * Shows the draws left when max exceeds round, so max 5 and round 3 gives "2 draws"; otherwise it
 * shows "20 points".
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnCardManager : MonoBehaviour
{

    public static TurnCardManager instance;

    public Text subValue;
    public Text subType;

    public TurnCardManager()
    {
    }

    void Awake()
    {
        instance = this;
    }

    public void TurnCard(int max, int round)
    {
        if (max > round)
        {
            this.subValue.text = (max - round).ToString();
            this.subType.text = "draws";
        }
        else
        {
            this.subValue.text = "20";
            this.subType.text = "points";
        }
    }
}
