/*
 * Copies particlesScale into oldScale once at start, in both edit mode and play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleSystemScaler : MonoBehaviour
{
    private float oldScale;
    public float particlesScale = 1f;

    void Start()
    {
        oldScale = particlesScale;
    }

    void Update()
    {
    }
}
