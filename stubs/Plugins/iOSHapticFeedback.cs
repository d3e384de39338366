// Stands in for the iOSHapticFeedback plugin (the device's haptic engine). There is no device
// here, so a feedback asked for has nothing to play.
public class iOSHapticFeedback
{
    private static readonly iOSHapticFeedback _instance = new iOSHapticFeedback();

    public enum iOSFeedbackType
    {
        ImpactLight,
        ImpactMedium,
        Warning
    }

    public static iOSHapticFeedback Instance
    {
        get { return _instance; }
    }

    public void Trigger(iOSFeedbackType type)
    {
    }
}
