/*
 * Returns true and logs msg as a warning when value is null, and returns false without logging
 * otherwise.
 */
using UnityEngine;

public class NullCheck
{

    public static bool IsNull(object value, string msg)
    {
        var val = false;
        if (value == null)
        {
            Debug.LogWarning(msg);
            val = true;
        }
        return val;
    }
}
