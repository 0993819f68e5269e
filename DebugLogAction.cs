/*
 * Forwards strings to Unity's console at three severities; warnings and errors also pass this
 * component as context.
 */
using UnityEngine;

public class DebugLogAction : MonoBehaviour
{
    public void Log(string log)
    {
        Debug.Log(log);
    }

    public void LogWarning(string log)
    {
        Debug.LogWarning(log, this);
    }

    public void LogError(string log)
    {
        Debug.LogError(log, this);
    }
}
