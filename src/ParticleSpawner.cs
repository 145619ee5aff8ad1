/*
 * Pools particle systems by ParticleType. Awake builds one list and one named parent object per
 * type and fills each list with inactive copies. Run reuses an inactive copy or adds a new one,
 * then places and plays it, and PoolParticle deactivates it once it has finished. Blood and katana
 * hits are not pooled: each call spawns a random prefab as a new instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSpawner : Singleton<ParticleSpawner>
{
    public ParticleData bombBurst;
    public ParticleData ninjaHiding;
    public ParticleData mistCloud;
    public ParticleData pickupHeart;
    public ParticleData pickupMoney;
    public ParticleData playerGlow;
    public ParticleData playerMoveDown;
    public ParticleData playerMoveUp;
    public ParticleData playerMoveLeft;
    public ParticleData playerMoveRight;
    public ParticleSystem[] enemyBlood;
    public ParticleSystem[] katanaHit;

    /// <summary>
    /// Its order matches ParticleType: a type cast to int is the index here, so the field order
    /// above and the enum order must agree.
    /// </summary>
    private List<ParticleData> particlesData = new List<ParticleData>();
    private List<List<ParticleSystem>> particles = new List<List<ParticleSystem>>();
    private Transform particlesChild;

    protected override void Awake()
    {
        base.Awake();
        particlesData.AddRange(new ParticleData[] { bombBurst, ninjaHiding, mistCloud,
            pickupHeart, pickupMoney, playerGlow, playerMoveDown, playerMoveUp, playerMoveLeft, playerMoveRight
        });
        // One enum name is left out of the count, so eleven names give ten pools, matching the ten
        // data entries.
        var particleTypeCount = System.Enum.GetNames(typeof(ParticleType)).Length - 1;
        for (var particleTypeId = 0; particleTypeId < particleTypeCount; particleTypeId++)
        {
            var currParticles = new List<ParticleSystem>();
            particles.Add(currParticles);
            // Parents are created in type order, so child typeId of this transform is that type's
            // parent, which Run relies on when no other children come first.
            var typeParent = new GameObject(((ParticleType)particleTypeId).ToString());
            typeParent.transform.SetParent(transform);
            for (var i = 0; i < particlesData[particleTypeId].cache; i++)
            {
                var item = Instantiate(particlesData[particleTypeId].particle);
                item.transform.SetParent(typeParent.transform);
                item.gameObject.SetActive(false);
                currParticles.Add(item);
            }
        }
    }

    public void Stop(ParticleType particleType)
    {
        // Only stops emission; the instances stay active until PoolParticle sees them dead and
        // deactivates them. Instances destroyed with a foreign parent leave the pool.
        particles[(int)particleType].RemoveAll(x => x == null);
        foreach (var particle in particles[(int)particleType])
            particle.Stop();
    }

    public void Run(ParticleType particleType, Vector2 position, Transform parent = null)
    {
        var typeId = (int)particleType;

        //get unactive particle
        var currParticles = particles[typeId];
        // Drops copies destroyed elsewhere, for example copies parented under an object that was
        // later destroyed, before searching for a free one.
        currParticles.RemoveAll(x => x == null);
        var particle = currParticles.Find(x => !x.gameObject.activeInHierarchy);

        //or create new particle if
        if (particle == null)
        {
            particle = Instantiate(particlesData[typeId].particle);
            particle.transform.SetParent(transform.GetChild(typeId));
            particle.gameObject.SetActive(false);
            currParticles.Add(particle);
        }

        //setup and run
        if (parent != null)
        {
            // With a parent, the position is local to it, and the copy stays under that parent
            // when it is reused later.
            particle.transform.SetParent(parent, false);
            particle.transform.localPosition = position;
        }
        else
            particle.transform.position = position;
        particle.gameObject.SetActive(true);
        particle.Play();

        StartCoroutine(PoolParticle(particle));
    }

    IEnumerator PoolParticle(ParticleSystem particle)
    {
        // Polls once a second in scaled time, so a finished copy stays active for up to about a
        // second before it can be reused.
        var waiter = new WaitForSeconds(1f);
        do
        {
            yield return waiter;
            if (particle == null)
                yield break;
        } while (particle.IsAlive());

        particle.gameObject.SetActive(false);
    }

    public void RunEnemyBlood(Vector2 position)
    {
        // Random.Range with int bounds excludes the upper bound, so every element can be picked.
        var id = Random.Range(0, enemyBlood.Length);
        Instantiate(enemyBlood[id], position, Quaternion.identity);
    }

    public void RunKatanaHit(Vector2 position)
    {
        var id = Random.Range(0, katanaHit.Length);
        Instantiate(katanaHit[id], position, Quaternion.identity);
    }
}
