// Stand-in for the Bugly crash-reporting SDK: not its code; it records and logs what the game gives it.
using UnityEngine;

public static class BuglyAgent
{
    public static bool debugMode, exceptionHandler;
    public static string appId;

    public static void ConfigDebugMode(bool enable)
    {
        debugMode = enable;
        Debug.Log("Bugly debug mode " + enable);
    }

    public static void InitWithAppId(string id)
    {
        appId = id;
        Debug.Log("Bugly init " + id);
    }

    public static void EnableExceptionHandler()
    {
        exceptionHandler = true;
        Debug.Log("Bugly exception handler on");
    }
}
