// The platform's share sheet is outside code: with none here, the picture handed over is kept and logged.
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// Hands pictures to the platform's share sheet. Without a platform it keeps the last picture
    /// handed over and logs it.
    /// </summary>
    public class SharingManager : MonoSingleton<SharingManager>
    {
        public RenderTexture LastSharedImage { get; private set; }

        public void ShareScreenshot(RenderTexture image)
        {
            LastSharedImage = image;
            Debug.Log("Sharing screenshot: " + image);
        }
    }
}
