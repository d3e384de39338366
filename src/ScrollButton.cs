/*
 * Button that makes the current player character use its scroll when clicked. The handler is
 * attached in Awake and removed in OnDestroy.
 */
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollButton : ButtonComponent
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
        GameController.PlayerCharacter.UseScroll();
    }
}
