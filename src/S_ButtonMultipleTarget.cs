/*
 * Extends the UI Button so that a color-tint state change is cross-faded onto every graphic in
 * targetGraphics instead of the single target graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ButtonMultipleTarget : Button
{
    public UnityEngine.UI.Graphic[] targetGraphics;

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor;
        Sprite transitionSprite;
        string triggerName;
        // Picks the tint, sprite and trigger for the new state from the button's settings; any
        // state not listed falls back to black with no sprite or trigger.
        switch (state)
        {
            case SelectionState.Normal:
                tintColor = this.colors.normalColor;
                transitionSprite = null;
                triggerName = this.animationTriggers.normalTrigger;
                break;
            case SelectionState.Highlighted:
                tintColor = this.colors.highlightedColor;
                transitionSprite = this.spriteState.highlightedSprite;
                triggerName = this.animationTriggers.highlightedTrigger;
                break;
            case SelectionState.Pressed:
                tintColor = this.colors.pressedColor;
                transitionSprite = this.spriteState.pressedSprite;
                triggerName = this.animationTriggers.pressedTrigger;
                break;
            case SelectionState.Disabled:
                tintColor = this.colors.disabledColor;
                transitionSprite = this.spriteState.disabledSprite;
                triggerName = this.animationTriggers.disabledTrigger;
                break;
            default:
                tintColor = Color.black;
                transitionSprite = null;
                triggerName = string.Empty;
                break;
        }

        // Nothing happens while the button is inactive in the hierarchy, and only the ColorTint
        // transition has any effect here, since the base transition is not called.
        if (base.gameObject.activeInHierarchy)
        {
            switch (this.transition)
            {
                case Transition.ColorTint:
                    StartColorTween2(tintColor * base.colors.colorMultiplier, instant);
                    break;
            }
        }
    }

    private void StartColorTween2(Color targetColor, bool instant)
    {
        if (targetGraphics == null)
        {
            return;
        }

        for (int i = 0; i < targetGraphics.Length; i++)
        {
            if (targetGraphics[i] != null)
            {
                // A null array or null entries are skipped. Instant changes use a zero duration,
                // and the two true arguments make the fade ignore time scale and include alpha.
                targetGraphics[i].CrossFadeColor(targetColor, instant ? 0f : this.colors.fadeDuration, true, true);
            }
        }
    }
}
