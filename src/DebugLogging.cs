using UnityEngine;

/// <summary>
/// Developer trace output, sent to the error log.
/// </summary>
public static class DebugLogging
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
