using UnityEngine;

/**
 * Contains the information that is required to display the mission at this
 * location and also start it
 **/
public class S_PlanetLocation : MonoBehaviour
{
    public string level;
    [TextArea]
    public string locationName;
    [TextArea]
    public string description;
    
    public int index;

    public ParticleSystem emitter;
    public S_Quest[] quests;

    public S_Quest[] dailyQuests;

    /// <summary>
    /// Emitters start off; only the selected location emits.
    /// </summary>
    private void Start()
    {
        ParticleSystem.EmissionModule emission = emitter.emission;
        emission.enabled = false;
    }

    public void Select()
    {
        ParticleSystem.EmissionModule emission = emitter.emission;
        emission.enabled = true;
    }

    public void Deselect()
    {
        ParticleSystem.EmissionModule emission = emitter.emission;
        emission.enabled = false;
    }
}
