/*
 * Plays interface sounds as one-shots on a single shared AudioSource, reached through the
 * singleton instance.
 */
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Plays the interface sounds through one AudioSource.
    /// </summary>
    public class UiAudioManager : MonoSingleton<UiAudioManager>
    {
        /// <summary>
        /// PlayOneShot lets the clips overlap on this source rather than cut each other off.
        /// </summary>
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioClip _buttonAppearanceSound;
        [SerializeField] private AudioClip _openChestSound;
        [SerializeField] private AudioClip _buttonClickSound;
        /// <summary>
        /// Each method plays its own clip, and the source's volume and output settings apply to all
        /// four.
        /// </summary>
        [SerializeField] private AudioClip _collectCurrencySound;

        public void PlayButtonAppearanceSound()
        {
            _audioSource.PlayOneShot(_buttonAppearanceSound);
        }

        public void PlayOpenChestSound()
        {
            _audioSource.PlayOneShot(_openChestSound);
        }

        public void PlayButtonClick()
        {
            _audioSource.PlayOneShot(_buttonClickSound);
        }

        public void PlayCollectCurrency()
        {
            _audioSource.PlayOneShot(_collectCurrencySound);
        }
    }
}
