using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled visual effect: Emit shows it and plays its particle systems, and after duration the
/// object is deactivated so the pool can hand it out again.
/// </summary>
public class S_VFX : MonoBehaviour
{
    [Tooltip("Seconds the effect stays active once emitted")]
    public float duration = 2f;

    private Coroutine lifetime;

    public void Emit()
    {
        gameObject.SetActive(true);

        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Play();
        }

        // Emitting again while still active restarts the countdown.
        if (lifetime != null)
        {
            StopCoroutine(lifetime);
        }
        lifetime = StartCoroutine(DeactivateIE());
    }

    IEnumerator DeactivateIE()
    {
        yield return new WaitForSeconds(duration);
        lifetime = null;
        gameObject.SetActive(false);
    }
}
