using UnityEngine;

/// <summary>
/// Particle trail that later disables its LavaZone hit area. Awake finds the particles whose
/// emission stops then; ChangeSize finds them again and sizes their boxes.
/// </summary>
public class FireSled : MonoBehaviour {
    public float lifeTime = 1;
    private ParticleSystem[] someParticles;
    bool ifEnd = false;
    void Awake()
    {
        someParticles = GetComponentsInChildren<ParticleSystem>();
    }
    public void ChangeSize(float someSize)
    {
        someParticles = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < someParticles.Length; i++)
        {
            ParticleSystem.ShapeModule shape = someParticles[i].shape;
            // Only the box's y size follows someSize; x stays 1.44 and z stays 1.
            shape.box = new Vector3(1.44f, someSize, 1f);
        }
        
    }
    void Update()
    {
        if (ifEnd)
        {
            lifeTime -= Time.deltaTime;
            if(lifeTime < 0)
            {
                Destroy(gameObject);
            }
            return;
        }

        lifeTime -= Time.deltaTime;
        if(lifeTime < 0)
        {
            ifEnd = true;
            // Second phase: the hit zone is off and emission stops, and 3 more seconds let the
            // particles fade before removal.
            lifeTime = 3;
            // Requires a LavaZone on the same object.
            GetComponent<LavaZone>().ifEnableHitZone = false;
            for (int i = 0; i < someParticles.Length; i++)
            {
                ParticleSystem.EmissionModule em = someParticles[i].emission;
                em.enabled = false;
            }
        }
    }
}
