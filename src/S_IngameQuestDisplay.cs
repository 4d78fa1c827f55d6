using UnityEngine;
using UnityEngine.UI;

public class S_IngameQuestDisplay : MonoBehaviour
{
    public Image bar;
    public Text value;
    public Image icon;

    public Animator anim;

    public int index; //Stores this display's index in S_Car's activeQuests quest list
    public Text bonus;

    public bool setUp;

    /// <summary>
    /// Only the bar and text change; index, icon and the setUp flag stay as they are, so this is
    /// safe to call on every progress tick.
    /// </summary>
    public void UpdateInfo(float percent, string value)
    {
        bar.fillAmount = percent;
        this.value.text = value;
    }

    public void SetUp(int indexInPlayer, float percent, string value, Sprite image, string bonus) //Set display to quest at index
    {
        index = indexInPlayer;
        icon.sprite = image;
        UpdateInfo(percent, value);
        // The one-second delay lets the entry animation finish before the panel fades in.
        GetComponent<S_GUIFadeInOut>().FadeInWithDelay(1f); //wait for animation to run
        this.bonus.text = bonus;
        setUp = true;
    }

    public void Hide()
    {
        //Rearrange other quests
        S_GameHandler.instance.RearrangeQuests(0.5f);
        GetComponent<S_GUIFadeInOut>().FadeOut();
    }

    public void Show()
    {
        GetComponent<S_GUIFadeInOut>().FadeIn();
    }

    /// <summary>
    /// Clears setUp right away so the slot can be reused while the Complete animation still plays.
    /// </summary>
    public void TriggerEnd()
    {
        anim.SetTrigger("Complete");
        setUp = false;
    }
}
