namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// The platform's screen recorder.
    /// </summary>
    public interface IVideoRecorder
    {
        bool IsRecording { get; }

        bool IsNativeUIActive { get; }
    }
}
