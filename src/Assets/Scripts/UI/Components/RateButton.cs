/*
 * A button that hides itself with Hide(false) when clicked; its Click handler is added in Awake
 * after base setup and removed in OnDestroy.
 */
namespace Assets.Scripts.UI.Components
{
    public class RateButton : ButtonComponent
    {
        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            Hide(false);
        }
    }
}
