using UnityEngine;

/**
 * Lighweight class used to trigger tutorials
 **/
public class S_LevelTrigger : MonoBehaviour
{
    [Tooltip("Which tutorial to show upon S_Car entering this trigger")]
    public int tutorialIndex = -1;

    private void OnTriggerEnter(Collider other)
    {
        // A tutorialIndex of 0 never triggers, and neither does the default of -1.
        if (other.transform.root.tag == "Player" && tutorialIndex > 0)//If the player entered
        {
            S_TutorialCanvas.instance.ShowTutorial(tutorialIndex);//Launch given tutorial
        }
    }
}
