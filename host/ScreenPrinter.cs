// What a person would see: the shown objects of the scene, indented by hierarchy, each with its
// text, image, slider value, toggle or animator state, the world position of scene objects, the
// size of each UI root and the cell size of each grid.
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class ScreenPrinter
    {
        /// <summary>
        /// Walks each scene root depth-first and returns one line per shown object, with children
        /// indented under their parent. Roots that show nothing add no lines.
        /// </summary>
        public static string Print()
        {
            var text = new StringBuilder();
            foreach (var root in Engine.SceneRoots)
            {
                Print(root, 0, text);
            }
            return text.ToString();
        }

        /// <summary>Something a person sees: UI roots (the screen), UI graphics and controls, sprites, and the scripted objects of the world.</summary>
        private static bool IsVisible(GameObject go)
        {
            // The last case catches non-UI objects, whose transform is not a RectTransform, that
            // carry at least one MonoBehaviour and sit away from the world origin. The same test
            // later decides whether the position is printed.
            return IsUiRoot(go) || go.GetComponent<Graphic>() != null || go.GetComponent<Selectable>() != null || go.GetComponent<DisplayableComponent>() != null
                || go.GetComponent<SpriteRenderer>() != null
                || (!(go.transform is RectTransform) && go.GetComponents<MonoBehaviour>().Length > 0 && go.transform.position != Vector3.zero);
        }

        /// <summary>A UI root: the screen that the UI is fitted to.</summary>
        private static bool IsUiRoot(GameObject go)
        {
            return go.transform is RectTransform && go.transform.parent == null;
        }

        private static bool ShowsAnything(GameObject go)
        {
            // An inactive object drops out with its whole subtree. An active one stays if it or
            // any descendant is visible, so plain containers on the way to a shown child are still
            // printed to keep the hierarchy.
            return go.activeInHierarchy && (IsVisible(go) || go.transform.Cast<Transform>().Any(t => ShowsAnything(t.gameObject)));
        }

        private static void Print(GameObject go, int depth, StringBuilder text)
        {
            if (!ShowsAnything(go))
            {
                return;
            }
            // The indent is two spaces per level: depth 2 puts four spaces before the name.
            text.Append(new string(' ', depth * 2)).Append(go.name);
            var label = go.GetComponent<TextMeshProUGUI>();
            // Empty label text is left out rather than printed as empty quotes.
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                text.Append(" \"").Append(label.text).Append('"');
            }
            var input = go.GetComponent<TMP_InputField>();
            if (input != null)
            {
                text.Append(" [input \"").Append(input.text).Append("\"]");
            }
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                text.Append(" [image ").Append(image.sprite.name).Append(']');
            }
            var slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                // Values use 0.## in the invariant culture: 0.5 of 1 prints as [0.5 of 1], and
                // 2.333 becomes 2.33.
                text.Append(" [").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(" of ")
                    .Append(slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            }
            var toggle = go.GetComponent<ToggleComponent>();
            if (toggle != null)
            {
                text.Append(toggle.State.Value ? " [on]" : " [off]");
            }
            var button = go.GetComponent<Button>();
            // Only a button that is not interactable gets a mark; interactable ones add nothing.
            if (button != null && !button.interactable)
            {
                text.Append(" [disabled]");
            }
            var animator = go.GetComponent<Animator>();
            if (animator != null && animator.CurrentState != null)
            {
                text.Append(" (").Append(animator.CurrentState).Append(')');
            }
            if (IsUiRoot(go))
            {
                var size = ((RectTransform)go.transform).rect.size;
                // Sizes round to one decimal with a dot separator, so a width of 1920.04 prints as
                // 1920.
                text.Append(string.Format(CultureInfo.InvariantCulture, " [{0:0.#}x{1:0.#}]", size.x, size.y));
            }
            var grid = go.GetComponent<GridLayoutGroup>();
            if (grid != null)
            {
                text.Append(string.Format(CultureInfo.InvariantCulture, " [cells {0:0.#}x{1:0.#}]", grid.cellSize.x, grid.cellSize.y));
            }
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null)
            {
                text.Append(" [sprite ").Append(sprite.sprite.name).Append(']');
            }
            // Same test as the last case of IsVisible. Only x and y are printed, so depth along z
            // never shows.
            if (!(go.transform is RectTransform) && go.GetComponents<MonoBehaviour>().Length > 0 && go.transform.position != Vector3.zero)
            {
                var p = go.transform.position;
                text.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", p.x, p.y));
            }
            text.AppendLine();
            // Children print in transform order, one level deeper; the ShowsAnything check at the
            // top of each call drops the hidden ones.
            foreach (Transform child in go.transform)
            {
                Print(child.gameObject, depth + 1, text);
            }
        }
    }
}
