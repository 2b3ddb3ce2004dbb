/*
 * Turns a JSON reply string into a status, error code and two messages using Unity's JsonUtility,
 * returning null instead of parsing when the string is null or empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BridgeResult
{
    public const int RESULT_SUCCESS = 0, RESULT_ERROR = -1;
    public const int RESULT_TRUE = 200, RESULT_FALSE = 404;

    public int status;
    public int errCode;
    public string errMsg;
    public string excMsg;

    public static BridgeResult FromJson(string jsonStr)
    {
        if (null == jsonStr || "" == jsonStr)
        {
            return null;
        }
        return JsonUtility.FromJson<BridgeResult>(jsonStr);
    }
}
