/*
 * Adjusts the insets and CanvasScaler match of two UI screen rects on displays with unusually tall
 * or wide aspect ratios. Each method divides screen height by width and only changes anything when
 * the ratio is above 2.05 or below 0.5, so on other screens the layout is left as it is. The
 * portrait variant insets the sides and raises the bottom, while the landscape variant insets only
 * the sides.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is available to other scripts' Start.
    /// </summary>
    public static ScreenController Instance;

    [SerializeField] private RectTransform _screen1;
    [SerializeField] private RectTransform _screen2;
    
    [SerializeField] private int _landscapeTopOffsetX;
    [SerializeField] private int _landscapeBotOffsetX;
    [SerializeField] private int _landscapeSideOffsetX;
   
    [SerializeField] private int _portraitTopOffsetX;
    [SerializeField] private int _portraitBotOffsetX;
    [SerializeField] private int _portraitSideOffsetX;

    [SerializeField] private int _landscapeBotOffsetS8;
    [SerializeField] private int _landscapeSideOffsetS8;
   
    [SerializeField] private int _portraitBotOffsetS8;
    [SerializeField] private int _portraitSideOffsetS8;
    
    [SerializeField] private CanvasScaler _canvasScaler1;
    [SerializeField] private CanvasScaler _canvasScaler2;
    
    
    [SerializeField] private float _portraitScalerMatchIphoneX;
    [SerializeField] private float _landscapeScalerMatchIphoneX;
    [SerializeField] private float _portraitScalerMatchGalaxy;
    [SerializeField] private float _landscapeScalerMatchGalaxy;

    
    private void Awake()
    {
        Instance = this;
    }

    public void SetPortraitOffsetsX()
    {
        // For example, 1440x2960 gives about 2.056 and applies the offsets, 2960x1440 gives about
        // 0.486 and also applies them, and 1080x1920 gives 1.78 and changes nothing.
        float ratio = (float) Screen.height / Screen.width;

        if (ratio > 2.05f || ratio < 0.5f)
        {
            // A negative offsetMax.x pulls the right edge in and a positive offsetMin.x pushes the
            // left edge in by the same amount. offsetMin.y lifts the bottom, and the top stays at
            // 0.
            _screen1.offsetMax = new Vector2(-_portraitSideOffsetS8, 0);
            _screen1.offsetMin = new Vector2(_portraitSideOffsetS8, _portraitBotOffsetS8);
            _screen2.offsetMax = new Vector2(-_portraitSideOffsetS8, 0);
            _screen2.offsetMin = new Vector2(_portraitSideOffsetS8, _portraitBotOffsetS8);
            // matchWidthOrHeight blends the scaling reference between width (0) and height (1).
            _canvasScaler1.matchWidthOrHeight = _portraitScalerMatchGalaxy;
            _canvasScaler2.matchWidthOrHeight = _portraitScalerMatchGalaxy;
        }
    }

    public void SetLandscapeOfssetsX()
    {
        float ratio = (float) Screen.height / Screen.width;

        if (ratio > 2.05f || ratio < 0.5f)
        {
            _screen1.offsetMax = new Vector2(-_landscapeSideOffsetS8, 0);
            // In landscape the bottom offset is set to 0, which removes any bottom inset left by
            // the portrait variant.
            _screen1.offsetMin = new Vector2(_landscapeSideOffsetS8, 0);
            _screen2.offsetMax = new Vector2(-_landscapeSideOffsetS8, 0);
            _screen2.offsetMin = new Vector2(_landscapeSideOffsetS8, 0);
            _canvasScaler1.matchWidthOrHeight = _landscapeScalerMatchGalaxy;
            _canvasScaler2.matchWidthOrHeight = _landscapeScalerMatchGalaxy;
        }
    }
}
