using System;

// Challenge-mode data, the type of SettingCtr.tzCD; nothing sets or reads it.
[Serializable]
public class ChallengeData
{
}

// Marks won challenge days in the trophies (CupData).
public class ChallengeModel
{
    static ChallengeModel instance;
    public static ChallengeModel GegInstance()
    {
        if (instance == null)
            instance = new ChallengeModel();
        return instance;
    }

    bool cupLevelUp;

    // Marks the challenge's day, SettingCtr.tzDT; a day newly marked that lifts the month to its
    // next cup is remembered for the challenge screen.
    public void SaveCahllengeData()
    {
        DateTime day = SettingCtr.instance.tzDT;
        Predicate<CupData> ofMonth = cd => cd.year == day.Year && cd.month == day.Month;
        CupData month = CupData.GetList().Find(ofMonth);
        bool isNew = month == null || !month.isChallenged[day.Day - 1];
        CupData.UpdateCup(day);
        if (isNew && CupData.GetList().Find(ofMonth).cupLevelUp())
            cupLevelUp = true;
    }

    // True once after a win that raised the month's cup.
    public bool TakeCupLevelUp()
    {
        bool levelUp = cupLevelUp;
        cupLevelUp = false;
        return levelUp;
    }
}
