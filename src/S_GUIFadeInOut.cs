using System.Collections;
using UnityEngine;

/// <summary>
/// Fades a UI element in and out through its CanvasGroup and slides it by an offset. Timing runs
/// on S_Timekeeper's unscaled delta, so menus shown at time scale 0 still fade. Fades are
/// coroutines of this object: a new fade replaces the running one, and deactivating the object
/// stops them.
/// </summary>
public class S_GUIFadeInOut : MonoBehaviour
{
    [Tooltip("Seconds a full fade in or out lasts")]
    public float fadeTime = 0.5f;

    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;
    private Coroutine fade;

    public void FadeIn()
    {
        gameObject.SetActive(true);
        StartFade(1f, 0f, false);
    }

    public void FadeOut()
    {
        StartFade(0f, 0f, true);
    }

    /// <summary>
    /// Shows the object at once but transparent, and fades it in after delay seconds.
    /// </summary>
    public void FadeInWithDelay(float delay)
    {
        gameObject.SetActive(true);
        GetGroup().alpha = 0f;
        StartFade(1f, delay, false);
    }

    public void FadeOutWithDelay(float delay)
    {
        StartFade(0f, delay, true);
    }

    /// <summary>
    /// Moves the anchored position by offset over time seconds; a time of 0 moves it at once.
    /// </summary>
    public void Translate(Vector2 offset, float time)
    {
        if (time <= 0 || !gameObject.activeInHierarchy)
        {
            GetRectTransform().anchoredPosition += offset;
        }
        else
        {
            StartCoroutine(TranslateIE(offset, time));
        }
    }

    void StartFade(float targetAlpha, float delay, bool deactivateAtEnd)
    {
        if (fade != null)
        {
            StopCoroutine(fade);
            fade = null;
        }

        // An object that is not active in the hierarchy can run no coroutine, so it takes its end
        // state at once.
        if (!gameObject.activeInHierarchy)
        {
            GetGroup().alpha = targetAlpha;
            if (deactivateAtEnd)
            {
                gameObject.SetActive(false);
            }
            return;
        }

        fade = StartCoroutine(FadeIE(targetAlpha, delay, deactivateAtEnd));
    }

    IEnumerator FadeIE(float targetAlpha, float delay, bool deactivateAtEnd)
    {
        while (delay > 0)
        {
            yield return null;
            delay -= S_Timekeeper.instance.deltaTime;
        }

        CanvasGroup group = GetGroup();
        // Runs at a full fade's rate, so a fade from halfway takes half the time.
        while (group.alpha != targetAlpha)
        {
            float step = fadeTime > 0 ? S_Timekeeper.instance.deltaTime / fadeTime : 1f;
            group.alpha = Mathf.MoveTowards(group.alpha, targetAlpha, step);
            if (group.alpha != targetAlpha)
            {
                yield return null;
            }
        }

        fade = null;
        if (deactivateAtEnd)
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator TranslateIE(Vector2 offset, float time)
    {
        RectTransform rt = GetRectTransform();
        Vector2 moved = Vector2.zero;
        float timer = 0;
        while (timer < time)
        {
            yield return null;
            timer = Mathf.Min(timer + S_Timekeeper.instance.deltaTime, time);
            // The last step lands exactly on the offset.
            Vector2 target = timer < time ? offset * (timer / time) : offset;
            rt.anchoredPosition += target - moved;
            moved = target;
        }
    }

    // Looked up when first needed, since a fade can be asked of an object that was never active.
    CanvasGroup GetGroup()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
        return canvasGroup;
    }

    RectTransform GetRectTransform()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        return rectTransform;
    }
}
