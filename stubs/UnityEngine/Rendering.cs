// Stand-in for the engine's rendering parts: sprites, materials, renderers, particles and the animator keep their
// state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
        public float time = 5f;

        public void Clear()
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>Keeps its modules' values and whether it plays; it never has a live particle. Its renderer comes with it.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        float _simulationSpeed = 1f;
        int _maxParticles = 1000;
        Vector3 _shapeScale = Vector3.one;
        float _rateOverTime = 10f;
        bool _playing = true;

        public bool isPlaying => _playing;
        public int particleCount => 0;
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => _playing = true;
        public void Stop() => _playing = false;

        public void Clear()
        {
        }

        public int GetParticles(Particle[] particles) => 0;

        public void SetParticles(Particle[] particles, int size)
        {
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float simulationSpeed
            {
                get => _system._simulationSpeed;
                set => _system._simulationSpeed = value;
            }

            public int maxParticles
            {
                get => _system._maxParticles;
                set => _system._maxParticles = value;
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public Vector3 scale
            {
                get => _system._shapeScale;
                set => _system._shapeScale = value;
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get => _system._rateOverTime;
                set => _system._rateOverTime = value.constant;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float startLifetime;
            public float remainingLifetime;
        }
    }

    /// <summary>
    /// Keeps its speed; parameters and states are taken and no clip runs. Animation events: only the end events a prefab
    /// declares in EndEvents fire (a trigger's clip ends after Seconds of game time and calls Method on the scripts of
    /// the animator's object, if it is still active), e.g. a unit's "Die" clip ending in OnDeathAnimationEnds.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public Dictionary<string, (string Method, float Seconds)> EndEvents = new Dictionary<string, (string Method, float Seconds)>();

        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetTrigger(string name)
        {
            if (EndEvents.TryGetValue(name, out var end))
                Engine.After(end.Seconds, gameObject.GetComponent<MonoBehaviour>(), () =>
                {
                    if (gameObject.activeInHierarchy)
                        gameObject.SendMessage(end.Method, null, SendMessageOptions.DontRequireReceiver);
                });
        }

        public void Play(string stateName)
        {
        }

        public void StopPlayback()
        {
        }
    }
}
