/*
 * Serializable pairing of a particle system with an integer cache count.
 */
using UnityEngine;

[System.Serializable]
public struct ParticleData
    {
        public ParticleSystem particle;
        public int cache;
    }
