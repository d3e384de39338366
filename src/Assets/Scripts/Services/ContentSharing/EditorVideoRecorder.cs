// Stands in for the platform's screen recorder, which this build does not have.
namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// The recorder of a build without the platform's screen recorder: it never records and never
    /// shows the recorder's own UI.
    /// </summary>
    public class EditorVideoRecorder : IVideoRecorder
    {
        public bool IsRecording
        {
            get { return false; }
        }

        public bool IsNativeUIActive
        {
            get { return false; }
        }
    }
}
