/*
 * Keeps a UI element over an enemy on screen, with its health bar scaled to the enemy's HP ratio,
 * and turns it into a score popup when the enemy dies. SetUpForBonus instead shows text pinned to
 * a fixed world point. Each frame LateUpdate converts a stored world position to screen space.
 * SetUp or SetUpForBonus must run first, because they cache the components and camera that
 * LateUpdate uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_EnemyHPDisplay : MonoBehaviour
{

    public Image bar;

    private RectTransform rt;
    public S_EnemyReaper target;
    public Text scoreText;
    
    private Animator anim;

    private Camera mainCam;


    private Vector3 lastPosition;

    private Vector3 offset;

    public void SetUp(S_EnemyReaper target)
    {
        this.target = target;

        // Components are cached only on the first setup, so a reused display skips the lookups.
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
            anim = GetComponent<Animator>();
            mainCam = Camera.main;
        }
        // The bar's x scale is the HP ratio, so a ratio of 0.5 draws a half-width bar.
        bar.transform.localScale = new Vector3(target.GetHPRatio(), 1, 1);
        offset = target.hpBarOffset;
        lastPosition = target.transform.position + offset;
        rt.transform.localPosition = Vector3.zero;
        // The screen-space point from WorldToScreenPoint is written straight into
        // anchoredPosition.
        rt.anchoredPosition = mainCam.WorldToScreenPoint(lastPosition);
        // The first child is shown for enemy bars and hidden for bonus text.
        transform.GetChild(0).gameObject.SetActive(true);
        gameObject.SetActive(true);
        // The Animator's Active flag is true only while a living target is tracked.
        anim.SetBool("Active", true);


    }

    public void SetUpForBonus(string text, Vector3 position)
    {
        target = null;
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
            anim = GetComponent<Animator>();
            mainCam = Camera.main;
        }

        lastPosition = position;
        rt.transform.localPosition = Vector3.zero;
        rt.anchoredPosition = mainCam.WorldToScreenPoint(lastPosition);
        transform.GetChild(0).gameObject.SetActive(false);
        gameObject.SetActive(true);
        anim.SetBool("Active", false);
        scoreText.text = text;
    }

    /// <summary>
    /// Running in LateUpdate places the bar after the target has moved this frame.
    /// </summary>
    private void LateUpdate()
    {

        if (target!=null)
        {
            if (target.GetAlive())
            {
                bar.transform.localScale = new Vector3(target.GetHPRatio(), 1, 1);
                lastPosition = target.transform.position + offset;
                rt.anchoredPosition = mainCam.WorldToScreenPoint(lastPosition);
            }
            else
            {
                // The enemy has died, so the bar stays at its last known point. Clearing the
                // target makes Hide run only once.
                rt.anchoredPosition = mainCam.WorldToScreenPoint(lastPosition);
                Hide(target.score);
                target = null;
            }
          
        }
        else
        {
            // With no target, the display stays pinned to the stored world point as the camera
            // moves.
            rt.anchoredPosition = mainCam.WorldToScreenPoint(lastPosition);
        }
    }

    public void Hide(int score)
    {
        // While the player's car is not dead the popup shows "+score", for example "+10".
        // Otherwise the text is emptied.
        if (!S_Car._instance.GetDead())
        {
            scoreText.text = "+" + score;
        }
        else
        {
            scoreText.text = string.Empty;
        }
        anim.SetBool("Active", false );
    }
    private void TurnOff()
    {
        gameObject.SetActive(false);
    }

}
