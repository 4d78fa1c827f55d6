using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that tints several graphics at once instead of only its single target graphic.
/// </summary>
public class S_ButtonMultipleTarget : Button
{
    public UnityEngine.UI.Graphic[] targetGraphics;

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color b;
        Sprite s;
        string t;
        switch (state)
        {
            case SelectionState.Normal:
                b = this.colors.normalColor;
                // Normal state sets no sprite; sprite and trigger are chosen but only the colour
                // is used.
                s = null;
                t = this.animationTriggers.normalTrigger;
                break;
            case SelectionState.Highlighted:
                b = this.colors.highlightedColor;
                s = this.spriteState.highlightedSprite;
                t = this.animationTriggers.highlightedTrigger;
                break;
            case SelectionState.Pressed:
                b = this.colors.pressedColor;
                s = this.spriteState.pressedSprite;
                t = this.animationTriggers.pressedTrigger;
                break;
            case SelectionState.Disabled:
                b = this.colors.disabledColor;
                s = this.spriteState.disabledSprite;
                t = this.animationTriggers.disabledTrigger;
                break;
            default:
                b = Color.black;
                s = null;
                t = string.Empty;
                break;
        }

        if (base.gameObject.activeInHierarchy)
        {
            // Only ColorTint is handled, so sprite swap and animation transitions do nothing on
            // this button.
            switch (this.transition)
            {
                case Transition.ColorTint:
                    StartColorTween2(b * base.colors.colorMultiplier, instant);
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
                // Alpha is faded too and the tint ignores time scale, so it keeps working while
                // the game is paused.
                targetGraphics[i].CrossFadeColor(targetColor, instant ? 0f : this.colors.fadeDuration, true, true);
            }
        }
    }

    public S_ButtonMultipleTarget()
    {
    }
}
