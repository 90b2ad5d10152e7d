/*
 * Serializable result codes with fixed integer values 0 to 5.
 */
using System;
using UnityEngine;

[Serializable]
public enum ENUM_AVATAR_RESULT
{
    eResult_Failed = 0,
    eResult_Camera = 1,
    eResult_Picture = 2,
    eResult_Cancel = 3,

    eResult_Success = 4,
    eResult_Finish = 5
}
