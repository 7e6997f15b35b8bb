/*
 * Holds a particle system reference; its data exchange does nothing.
 */
using UnityEngine;

public class SpecialGlowHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public ParticleSystem particle;

    public void DoDataExchange()
    {
    }
}
