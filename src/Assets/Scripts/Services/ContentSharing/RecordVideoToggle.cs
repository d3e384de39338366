using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// The game-over control of the screen recording; shown while a recording runs.
    /// </summary>
    public class RecordVideoToggle : MonoBehaviour
    {
        private readonly IVideoRecorder _videoRecorder = new EditorVideoRecorder();

        public IVideoRecorder VideoRecorder
        {
            get { return _videoRecorder; }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
