/*
 * Carries a variation to a crystal: SetVariation plays the matching particle, and touching a
 * Crystal-tagged object passes the variation on and removes the soul.
 */
using UnityEngine;

public class Soul : MonoBehaviour, IVariable
{
    public ParticleSystem[] particleVariations;
    int variation;

    void IVariable.SetVariation(int variation)
    {
        this.variation = variation;
        // Variations count from 1, so variation 1 uses the first particle.
        var particle = particleVariations[variation - 1];
        particle.gameObject.SetActive(true);
        particle.Play();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.gameObject.CompareTag("Crystal"))
            return;
        collision.gameObject.GetComponent<Crystal>().SetVariation(variation);
        Destroy(gameObject);
    }
}
