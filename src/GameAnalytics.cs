/*
 * Forwards analytics events as one key|value string. Each static method builds the string, logs it
 * through AlvaraLogger and passes it to UnityHelper.Unity_EventStatistics, and Awake keeps the
 * object across scene loads.
 */
using System.Text;
using UnityEngine;

public class GameAnalytics : MonoBehaviour
{


    public GameAnalytics() { }

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The value defaults to "1", so NewDesignEvent("start") sends start|1, while the int overload
    /// with 5 sends start|5.
    /// </summary>
    public static void NewDesignEvent(string key, string value = "1")
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(key).Append("|");
        sb.Append(value);
        AlvaraLogger.LogError("统计事件 NewDesignEvent =" + sb.ToString());
        UnityHelper.Unity_EventStatistics(sb.ToString());
    }

    public static void NewDesignEvent(string key, int value)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(key).Append("|");
        sb.Append(value);
        AlvaraLogger.LogError("统计事件 NewDesignEvent =" + sb.ToString());
        UnityHelper.Unity_EventStatistics(sb.ToString());
    }

    /// <summary>
    /// Same format as design events; the kind appears only in the log text.
    /// </summary>
    public static void NewResourceEvent(string key, string value)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(key).Append("|");
        sb.Append(value);
        AlvaraLogger.LogError("统计事件 NewResourceEvent =" + sb.ToString());
        UnityHelper.Unity_EventStatistics(sb.ToString());
    }
}
