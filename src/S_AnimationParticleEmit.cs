/*
 * Offers three public methods that each play one entry of systems, which must hold at least three
 * entries; pressing Space flips the Animator's Open bool.
 */
using UnityEngine;

public class S_AnimationParticleEmit : MonoBehaviour
{
    public ParticleSystem[] systems;

    public void Emit1()
    {
        systems[0].Play();
    }

    public void Emit2()
    {
        systems[1].Play();
    }

    public void Emit3()
    {
        systems[2].Play();
    }

    private void Update()
    {
	    if(Input.GetKeyDown(KeyCode.Space))
	    {
		    GetComponent<Animator>().SetBool("Open", !GetComponent<Animator>().GetBool("Open"));
	    }
    }
}
