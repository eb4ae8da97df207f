/*
 * Pulls the live particles of the attached system towards a RectTransform every frame. SetTarget
 * makes the target the custom simulation space, so particle positions are relative to it and its
 * origin is the point they are drawn to. Play starts the parent particle system together with its
 * children, so this object must sit under a parent that has one.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParMove : MonoBehaviour
{
    private ParticleSystem par;
    private ParticleSystem.Particle[] arrPar;
    private int arrCount;

    public RectTransform target;

    public float maxSpeed;
    public float minSpeed;

    private float speed = 0.1f;

    //初始化工作
    private void Awake()
    {
        par = GetComponent<ParticleSystem>();
        // The buffer is sized once to maxParticles, and GetParticles fills at most that many
        // entries.
        arrPar = new ParticleSystem.Particle[par.main.maxParticles];        
    }

    // Update is called once per frame
    void Update()
    {
        if (target && par && par.isPlaying)
        {
            //得到粒子数量
            arrCount = par.GetParticles(arrPar);
            //目标位置
            Vector3 pos = Vector3.zero;
            //遍历所有粒子
            for (int i = 0; i < arrCount; i++)
            {
                // Each particle gets its own random fraction between minSpeed and maxSpeed every
                // frame.
                speed = Random.Range(maxSpeed, minSpeed);

                // pos is the origin of the custom simulation space, which is the target after
                // SetTarget. For example, with speed 0.1 a particle 10 units away moves to 9 units
                // this frame.
                arrPar[i].position = Vector3.Lerp(arrPar[i].position, pos, speed);
            }

            // Writes back only the arrCount live particles.
            par.SetParticles(arrPar, arrCount);
        }
    }

    public void Play()
    {
        // Starts only when stopped, so a call during playback does not restart the effect.
        if (par.isStopped)
        {
            par.transform.parent.GetComponent<ParticleSystem>().Play(true);
        }
    }

    public void SetTarget(RectTransform targetRect)
    {
        target=targetRect;

        ParticleSystem.MainModule main = par.main;
        main.simulationSpace = ParticleSystemSimulationSpace.Custom;
        main.customSimulationSpace = targetRect;
    }

    public void Play(RectTransform targetRect)
    {
        SetTarget(targetRect);
        Play();
    }

}
