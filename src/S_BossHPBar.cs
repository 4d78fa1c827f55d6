using UnityEngine;
using UnityEngine.UI;

public class S_BossHPBar : MonoBehaviour
{
    public Text bossName;
    public RectTransform barRT;

    public S_GUIFadeInOut holder;

    private S_EnemyReaper reaper;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetUp(S_EnemyReaper target)
    {
        bossName.text = target.bossName;

        this.reaper = target;
        enabled = true;

        holder.FadeIn();
    }

    // Update is called once per frame
    void Update()
    {
        // Once the boss dies the bar fades out a single time and turns itself off until the next
        // SetUp; SetUp must run first or reaper is null.
        if (reaper.GetAlive())
        {
            // Eases the x scale toward the HP ratio so damage shrinks the bar smoothly.
            barRT.transform.localScale = new Vector3(Mathf.Lerp(barRT.transform.localScale.x, reaper.GetHPRatio(), Time.deltaTime * 5), 1, 1);
        }
        else
        {
            if (gameObject.activeSelf)
            {
                holder.FadeOut();
            }
            enabled = false;
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            holder.FadeOut();
        }
    }
}
