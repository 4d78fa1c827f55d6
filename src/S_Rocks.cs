using UnityEngine;

/**
 * Uses gameobjects and componenst to simulate "physics" behind
 * a destructible rock
 **/
public class S_Rocks : MonoBehaviour
{
    [Tooltip("GameObject to deactivate when exploding")]
    public GameObject staticMesh;
    [Tooltip("GameObject to activate when exploding")]
    public GameObject destructibleMesh;

    //Has this rock been destroyed already?
    private bool alive = true;

    /**
     * Triger the destruction of a rock
     **/
    public void Explode()
    {
        // The alive flag makes repeat hits do nothing and pay the bonus only once.
        if (alive)
        {
            alive = false;
            if (staticMesh != null)
            {
                staticMesh.SetActive(false);
            }
            if (destructibleMesh != null)
            {
                destructibleMesh.SetActive(true);
            }
            //Increase multiplier
            S_GameHandler.instance.BonusPickedUp(10f);
        }
    }
}
