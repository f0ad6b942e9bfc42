// Stand-in for Unity's ParticleSystem (UnityEngine) with the modules, bursts and particles scripts touch: holds the values set, simulates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool playing;
        private int maxParticles = 1000;
        private ParticleSystemMinMaxGradient startColor = Color.white;
        private ParticleSystemMinMaxCurve startSize = 1f;
        private ParticleSystemMinMaxCurve rateOverTime = 10f;
        private List<Burst> bursts = new List<Burst>();
        private Vector3 shapePosition;
        private float shapeRadius = 1f;
        private Vector3 shapeScale = Vector3.one;
        private ParticleSystemShapeType shapeType;
        private float sizeMultiplier = 1f;
        private ParticleSystemMinMaxGradient lifetimeColor = Color.white;
        private List<Particle> particles = new List<Particle>();

        public bool isPlaying { get { return playing; } }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        /// <summary>
        /// Only sets the flag and nothing is emitted or simulated, whereas Unity's Play starts the
        /// system emitting.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// Returns only what SetParticles stored, since nothing is ever emitted here; Unity returns
        /// the particles its simulation spawned.
        /// </summary>
        public int GetParticles(Particle[] buffer)
        {
            int count = Mathf.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        // Particles whose remaining lifetime is not above zero are dropped, as Unity does on its next update.
        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < buffer.Length; i++)
            {
                if (buffer[i].remainingLifetime > 0f)
                {
                    particles.Add(buffer[i]);
                }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
            public ParticleSystemMinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
            public ParticleSystemMinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemMinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }

            /// <summary>
            /// Both accessors take any index: a missing burst reads as a default Burst, and
            /// SetBurst grows the list. Unity accepts only indexes below burstCount.
            /// </summary>
            public Burst GetBurst(int index)
            {
                return index < system.bursts.Count ? system.bursts[index] : new Burst();
            }

            public void SetBurst(int index, Burst burst)
            {
                while (system.bursts.Count <= index)
                {
                    system.bursts.Add(new Burst());
                }
                system.bursts[index] = burst;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public Vector3 position { get { return system.shapePosition; } set { system.shapePosition = value; } }
            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
            public Vector3 scale { get { return system.shapeScale; } set { system.shapeScale = value; } }
            public ParticleSystemShapeType shapeType { get { return system.shapeType; } set { system.shapeType = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal SizeOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public float sizeMultiplier { get { return system.sizeMultiplier; } set { system.sizeMultiplier = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemMinMaxGradient color { get { return system.lifetimeColor; } set { system.lifetimeColor = value; } }
        }

        public struct Burst
        {
            public ParticleSystemMinMaxCurve count { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
        }
    }

    /// <summary>
    /// Holds only a constant; Unity's type also has a mode, curves and two-constant ranges.
    /// </summary>
    public struct ParticleSystemMinMaxCurve
    {
        public float constant { get; set; }

        public ParticleSystemMinMaxCurve(float constant)
        {
            this.constant = constant;
        }

        public static implicit operator ParticleSystemMinMaxCurve(float constant)
        {
            return new ParticleSystemMinMaxCurve(constant);
        }
    }

    /// <summary>
    /// Holds only one color; Unity's type also has a mode, gradients and two-color ranges.
    /// </summary>
    public struct ParticleSystemMinMaxGradient
    {
        public Color color { get; set; }

        public ParticleSystemMinMaxGradient(Color color)
        {
            this.color = color;
        }

        public static implicit operator ParticleSystemMinMaxGradient(Color color)
        {
            return new ParticleSystemMinMaxGradient(color);
        }
    }

    public enum ParticleSystemShapeType
    {
        Circle = 10
    }
}
