using System;
using System.Collections.Generic;
using UnityEngine;

// The portal's data for this game: its id, the init data it answers, and the player's passes.
public class FightGameData
{
    public static string gameId = "solitaire";

    static FightGameData instance;
    public static FightGameData Instance
    {
        get
        {
            if (instance == null)
                instance = new FightGameData();
            return instance;
        }
    }

    // Empty until the portal answers getGameInitData.
    public GameInitData mGameData = new GameInitData();

    Token token;
    // Kept through CookieSDKManager, so it outlives the run.
    public Token MToken
    {
        get
        {
            if (token == null)
            {
                try
                {
                    token = JsonUtility.FromJson<Token>(CookieSDKManager.Instance.GetToken());
                }
                catch (Exception e)
                {
                    Debug.Log("no stored token: " + e.Message);
                }
                if (token == null)
                    token = new Token();
                if (token.passList == null)
                    token.passList = new List<string>();
            }
            return token;
        }
    }

    // Records the pass that the portal sends ("getlastPass") and stores the token.
    public void SetCookie(string lastPass)
    {
        Token t = MToken;
        t.lastPass = lastPass;
        if (!t.passList.Contains(lastPass))
            t.passList.Add(lastPass);
        CookieSDKManager.Instance.SetToken(JsonUtility.ToJson(t));
    }
}

[Serializable]
public class GameInitData
{
    public string pubKey;
    public string encryptKey;
    public string decryptKey;
}

[Serializable]
public class Token
{
    public string lastPass = string.Empty;
    public List<string> passList = new List<string>();
}
