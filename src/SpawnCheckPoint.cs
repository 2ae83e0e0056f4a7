using UnityEngine;

/// <summary>
/// A checkpoint that lights up its particles when the runner passes it.
/// </summary>
public class SpawnCheckPoint : MonoBehaviour
{
    public GameObject particle;

    public void EnableParticleSystem()
    {
        particle.SetActive(true);
    }
}
