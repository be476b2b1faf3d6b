using System.Collections.Generic;
using UnityEngine;

public class ParticleTargetMove : MonoBehaviour
{
    private List<ParticleBeam> Beams = new List<ParticleBeam>();

    public GameObject[] Targets;

    public float speed;


    public ParticleSystem BeamPrefab;


    private void Start()
    {
        foreach (var t in Targets)
        {
            AddBeam(t);
        }
    }

    private void Update()
    {
        if (Beams.Count > 0)
        {
            // Each struct copy still holds the same ParticleSystem reference, so updating a copy
            // changes the real particles.
            foreach (var b in Beams)
            {
                b.UpdateBeam();
            }
        }
    }

    public void AddBeam(GameObject target)
    {
        // Each beam is parented to this object; Start creates one beam per entry in Targets.
        var beam = Instantiate(BeamPrefab, transform);
        Beams.Add(new ParticleBeam(beam, target, speed));
    }

    /// <summary>
    /// Holds one spawned particle system, the object it flies to and its speed factor.
    /// </summary>
    public struct ParticleBeam
    {
        public ParticleSystem ParticleSystem;
        public GameObject BeamTarget;
        public float Speed;

        public ParticleBeam(ParticleSystem particleSystem, GameObject target, float speed)
        {
            ParticleSystem = particleSystem;
            BeamTarget = target;
            Speed = speed;
        }

        /// <summary>
        /// Every frame each live particle is re-aimed at the target with speed = age × Speed ×
        /// distance; for example 0.5 s × 2 × 3 = 3 units per second.
        /// </summary>
        public void UpdateBeam()
        {
            //                Here I make a particle array equal in length to the current amount of particles
            ParticleSystem.Particle[] p = new ParticleSystem.Particle[ParticleSystem.particleCount];
            //                Here I get the current particles in their current state
            ParticleSystem.GetParticles(p);

            //                Then I iterate over them
            for (int i = 0; i < p.Length; i++)
            {
                //                    This is the velocity they should travel
                float targSpd = (p[i].startLifetime - p[i].remainingLifetime) *
                                (Speed * Vector3.Distance(BeamTarget.transform.position, p[i].position));
                //                    This applies the directional math to the velocity change

                p[i].velocity = ((BeamTarget.transform.position - p[i].position).normalized * targSpd);
            }

            //                Finally I send the velocity updates back to the particle system
            ParticleSystem.SetParticles(p, p.Length);
        }
    }
}
