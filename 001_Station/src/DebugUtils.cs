/*
 * Debug-only assertions that throw an Exception on a false condition; without the DEBUG symbol the
 * compiler drops each call, arguments included.
 */
using System;
using UnityEngine;

public class DebugUtils
{
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            throw new Exception();
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void AssertMsg(bool condition, string msg)
    {
        if (!condition)
        {
            throw new Exception(msg);
        }
    }
}
