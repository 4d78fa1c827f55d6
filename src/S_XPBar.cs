using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Death menu bar that counts a run's XP up from the player's standing before the run. Each time
/// the bar fills, the level and the lootboxes go up by one, as DataManager.CalculateXP does. It
/// counts in Update, once the bar is visible, on unscaled time.
/// </summary>
public class S_XPBar : MonoBehaviour
{
    public Text levelText;
    public Text xpText;
    public Text lootboxesText;
    public Image bar;

    [Tooltip("XP counted into the bar per second")]
    public float countSpeed = 1000f;

    private int level;
    private int xp;
    private int lootboxes;

    private int xpToCount;
    private float counted;
    private bool counting;
    private bool soundPlaying;

    /// <summary>
    /// xps holds the run's XP by source; level, xp and lootboxes are the player's values before
    /// the run's XP was added.
    /// </summary>
    public void StartCounting(int[] xps, int level, int xp, int lootboxes)
    {
        this.level = level;
        this.xp = xp;
        this.lootboxes = lootboxes;

        xpToCount = 0;
        for (int i = 0; i < xps.Length; i++)
        {
            xpToCount += xps[i];
        }
        counted = 0;
        counting = xpToCount > 0;

        UpdateDisplay();
    }

    void Update()
    {
        if (!counting)
        {
            return;
        }

        if (!soundPlaying)
        {
            soundPlaying = true;
            S_AudioManager.instance.PlayCountPoints();
        }

        int before = Mathf.FloorToInt(counted);
        counted = Mathf.Min(counted + countSpeed * S_Timekeeper.instance.deltaTime, xpToCount);
        xp += Mathf.FloorToInt(counted) - before;

        // A full bar gives a level and a lootbox, and the rest carries over.
        while (xp >= DataManager.XPForLevel(level))
        {
            xp -= DataManager.XPForLevel(level);
            level++;
            lootboxes++;
        }

        if (counted >= xpToCount)
        {
            counting = false;
            soundPlaying = false;
            S_AudioManager.instance.StopCountPoints();
        }

        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        levelText.text = level.ToString();
        xpText.text = xp + " / " + DataManager.XPForLevel(level);
        lootboxesText.text = lootboxes.ToString();
        bar.fillAmount = (float)xp / DataManager.XPForLevel(level);
    }
}
