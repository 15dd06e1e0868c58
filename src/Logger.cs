/*
 * Static logging wrappers: Log and LogWarning throw their message away, while errors and
 * exceptions go to Unity's Debug console.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
    public static void Log(object message)
    {
    }

    public static void LogWarning(object message)
    {
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogException(System.Exception exception)
    {
        Debug.LogException(exception);
    }

}
