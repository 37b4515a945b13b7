/*
 * Removes this GameObject's ParticleSystem component when an object tagged Player enters its
 * trigger or collides with it.
 */
using UnityEngine;

public class EffectRemover : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {

        CheckForEffectRemover(other.gameObject.tag);
    }

    void OnCollisionEnter(Collision other)
    {
        CheckForEffectRemover(other.gameObject.tag);
    }


    void CheckForEffectRemover(string tag)
    {

        // The component check comes first, so contacts on an object without a ParticleSystem do
        // nothing.
        if (GetComponent<ParticleSystem>() && tag.Equals("Player"))
        {
            Destroy(GetComponent<ParticleSystem>());
        }
    }
}
