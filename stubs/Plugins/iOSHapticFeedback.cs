// Stands in for the iOSHapticFeedback plugin (the device's haptic engine). There is no device
// here: each feedback asked for is only recorded, so tests can read it back.
using System.Collections.Generic;

public class iOSHapticFeedback
{
    public enum iOSFeedbackType
    {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
        None
    }

    private static readonly object Sync = new object();
    private static iOSHapticFeedback _instance;
    private static readonly List<iOSFeedbackType> TriggeredList = new List<iOSFeedbackType>();

    public static iOSHapticFeedback Instance
    {
        get
        {
            lock (Sync)
            {
                if (_instance == null)
                {
                    _instance = new iOSHapticFeedback();
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// Every feedback asked for, in order.
    /// </summary>
    public static List<iOSFeedbackType> Triggered
    {
        get { return TriggeredList; }
    }

    public void Trigger(iOSFeedbackType type)
    {
        lock (Sync)
        {
            TriggeredList.Add(type);
        }
    }
}
