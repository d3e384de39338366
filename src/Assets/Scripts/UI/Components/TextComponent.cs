/*
 * A displayable component that only holds a serialized TextMeshPro label reference and adds no
 * behaviour.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class TextComponent : DisplayableComponent
    {
        [SerializeField]
        private TextMeshProUGUI _text;
    }
}
