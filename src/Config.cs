/*
 * Static tuning values for dealing speed, card offsets within piles, turn-over speed and card
 * size.
 */
using UnityEngine;

public class Config
{
    //发牌速度，时间间隔
    public static float dealSpeed = 0.1f;

    public static float dealCardMoveSpeed = 10;

    //待发牌牌堆，堆叠的距离，叠加时的一点偏移
    public static float cardDisA = -15;
    public static readonly float cardDisB = -60;
    /// <summary>
    /// CardPlayer uses cardDisC when adding cards to the residue pile and cardDisA when adding them
    /// to the seven columns.
    /// </summary>
    public static float cardDisC = 0;

    //翻牌速度
    public static float showDownSpeed = 10;

    public static float cardHalfWidth = 70;
    public static float cardHalfHeight = 104;

    //转牌局左右边缘偏移
    public static float turnOffset = 55;
}
