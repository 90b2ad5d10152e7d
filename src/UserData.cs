/*
 * Serializable record of the player's settings; the field initializers are the defaults of a fresh
 * instance, such as sound on, English language and the named card and background assets.
 */
using System;

// 此文件用来记录用户对本游戏的相关设置

[Serializable]
public class UserData {
    public int screenDirection;
    public bool wjsAdd;
    public string playInfo;
    public string rule;
    public string question;
    public string privatePolicy;
    public string language = "en";
    public bool sound = true;
    public bool congratulateAnima = true;
    public bool card3 = true;
    public int hintModel = 2;
    public int scoreModel = 1;
    public float alive = 0.15f;
    public string cardFront = "card_3";
    public string cardBack = "cardback_001";
    public string MainBg = "bj_009";
    public string cardFrame = "frame_0";
}
