/*
 * Shows one tutorial pop-up at a time, using the children of tutorialTexts in tutorial-index
 * order. ShowTutorial opens a tutorial not yet seen and slows time while a game handler exists;
 * requests that come while one is open are queued. HideTutorial closes the current one, marks it
 * seen and restores time. A second later a coroutine replays the queue. Setup must run first,
 * since it sets instance and creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S_TutorialCanvas : MonoBehaviour
{

    public static S_TutorialCanvas instance;

    public S_GUIFadeInOut tutorialPanel;

    public Transform tutorialTexts;

    bool tutorialActive;

    int currentActiveIndex;

    List<int> queuedTutorials;

    /// <summary>
    /// This is the physics step restored on hide; 0.02 stays in place until a show overwrites it.
    /// </summary>
    float cachedFixedDelta = 0.02f;

    public bool Active()
    {
        return tutorialActive;
    }

    public void Setup()
    {
        if (instance == null)
        {
            instance = this;
            queuedTutorials = new List<int>(3);
        }
    }

    public void ShowTutorial(int index)
    {
        // Index 14 is a welcome-back message. Its text is set and shown here, and it still goes on
        // through the tutorial-flag check below; while another pop-up is open it waits in the queue
        // instead.
        if (index == 14 && !tutorialActive)
        {
            currentActiveIndex = index;

            for (int i = 0; i < tutorialTexts.childCount; i++)
            {
                tutorialTexts.GetChild(i).gameObject.SetActive(false);
            }

            GameObject tutorial = tutorialTexts.GetChild(14).gameObject;

            UnityEngine.UI.Text text = tutorial.GetComponent<UnityEngine.UI.Text>();

            // The integer range yields 0 to 4, one per template, and each template has a {0} slot
            // for the location.
            switch (Random.Range(0, 5))
            {
                case 0:
                    {
                        text.text = "Welcome back! \n\nYou have objectives waiting for you at {0}";
                        break;
                    }
                case 1:
                    {
                        text.text = "Good to have back! \n\nYou have unfinished objectives at {0}";
                        break;
                    }
                case 2:
                    {
                        text.text = "Hello again! \n\nThere are objectives waiting for you at {0}";
                        break;
                    }
                case 3:
                    {
                        text.text = "Greetings! \n\nThere are unfinished objectives waiting for you at {0}";
                        break;
                    }
                case 4:
                    {
                        text.text = "Good to se you again! \n\nThere are objectives waiting for you at {0}";
                        break;
                    }
            }

            // This name is used when no active, unfinished quest is found.
            string activeLocation = "Proxima Alpha";

            // The first location with an active, unfinished quest is named.
            for(int i = 0; i < 5; i++)
            {
                for(int j = 0; j < 3; j++)
                {
                    if(DataManager.player.QuestActive(i,j) && !DataManager.player.QuestComplete(i, j))
                    {
                        activeLocation = S_GUIManager.instance.planet.targets[i].GetComponent<S_PlanetLocation>().locationName;
                        // Setting i to 5 together with the break leaves both loops at the first
                        // match.
                        i = 5;
                        break;
                    }
                }
            }

            text.text = string.Format(text.text, activeLocation);


            tutorial.SetActive(true);
            
        }

        // A tutorial already marked seen adds nothing more; for index 14 only the text set above
        // stays active.
        if (!DataManager.player.Tutorials[index])
        {
            if (!tutorialActive)
            {
                currentActiveIndex = index;
                S_AudioManager.instance.PlayTutorial();
                tutorialPanel.FadeIn();

                for (int i = 0; i < tutorialTexts.childCount; i++)
                {
                    if (i == index)
                    {
                        tutorialTexts.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        tutorialTexts.GetChild(i).gameObject.SetActive(false);
                    }
                }

                tutorialActive = true;

                if (S_GameHandler.instance != null)
                {
                    // At a time scale of 0.05 the physics step becomes 0.001, so physics keeps the
                    // same number of steps per real second as a 0.02 step at normal speed.
                    Time.timeScale = 0.05f;
                    cachedFixedDelta = Time.fixedDeltaTime;
                    Time.fixedDeltaTime = 0.02f * Time.timeScale;
                }
            }
            else
            {
                // Requests that come while a pop-up is open wait in order, duplicates included.
                queuedTutorials.Add(index);
            }
        }
    }

    public void HideTutorial(int index)
    {
        
        if (tutorialActive)
        {
            // An index of -1 closes whatever is open without marking anything as seen.
            if(currentActiveIndex == index || index == -1)
            {
                if (index >= 0 && !DataManager.player.Tutorials[index])
                {
                    DataManager.player.Tutorials[index] = true;
                }

                tutorialPanel.FadeOut();
                tutorialActive = false;

                if (S_GameHandler.instance != null)
                {
                    // The time scale goes back to 1, not to the value in use before the pop-up
                    // opened.
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = cachedFixedDelta;
                }

                // WaitForSeconds counts scaled time, so the queue replays after one second at the
                // restored scale.
                StartCoroutine(DelayedEndIE());
            }
        }
    }

    IEnumerator DelayedEndIE()
    {
        yield return new WaitForSeconds(1f);

        // A queued tutorial seen in the meantime shows nothing, so the next one is tried.
        while (queuedTutorials.Count > 0 && !tutorialActive)
        {
            // Once a queued tutorial opens, tutorialActive is true again; the loop stops and
            // leaves the rest queued for the next hide.
            ShowTutorial(queuedTutorials[0]);
            queuedTutorials.RemoveAt(0);
        }
    }
}
