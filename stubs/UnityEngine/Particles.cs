// Stand-in for Unity's UnityEngine.ParticleSystem (and ParticleSystemRenderer): no particles, only the play state, timing and start settings the code sets and reads.
using System;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

    public sealed class ParticleSystem : Component
    {
        private enum State { Stopped, Playing, Paused }
        private State m_State = State.Stopped;
        private float m_Time;          // system time when last synced
        private float m_SyncClock;     // Time.time at last sync

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public int maxParticles { get; set; } = 1000;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        /// <summary>
        /// Always 0, since no particles exist here; Unity counts the live particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public uint randomSeed { get; set; }

        private float Now { get { return Time.time; } }

        private void Sync()
        {
            if (m_State == State.Playing) m_Time += (Now - m_SyncClock) * playbackSpeed;
            m_SyncClock = Now;
            // With no particles tracked, a non-looping system stops on system time alone: for
            // example, with startDelay 0, duration 5 and startLifetime 5, it stops once 10 seconds
            // of scaled time have passed.
            if (m_State == State.Playing && !loop && m_Time >= startDelay + duration + startLifetime)
            {
                m_State = State.Stopped;
                m_Time = 0f;
            }
        }

        public float time
        {
            get { Sync(); return loop && duration > 0f ? m_Time % duration : Math.Min(m_Time, duration); }
            set { Sync(); m_Time = Math.Max(0f, value); }
        }

        public bool isPlaying { get { Sync(); return m_State == State.Playing; } }
        public bool isPaused { get { Sync(); return m_State == State.Paused; } }
        public bool isStopped { get { Sync(); return m_State == State.Stopped; } }
        public bool isEmitting { get { return isPlaying && enableEmission; } }

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) { action(this); return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) action(ps);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            ForEach(withChildren, ps =>
            {
                ps.Sync();
                if (ps.m_State == State.Stopped) ps.m_Time = 0f;
                ps.m_State = State.Playing;
                ps.m_SyncClock = ps.Now;
            });
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            ForEach(withChildren, ps => { ps.Sync(); ps.m_State = State.Stopped; ps.m_Time = 0f; });
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            ForEach(withChildren, ps => { ps.Sync(); if (ps.m_State == State.Playing) ps.m_State = State.Paused; });
        }

        public void Clear() { Clear(true); }
        /// <summary>
        /// Empty body here, while Unity removes the live particles; as there are none, only play
        /// state and time matter.
        /// </summary>
        public void Clear(bool withChildren) { }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            bool alive = false;
            ForEach(withChildren, ps => { if (!ps.isStopped) alive = true; });
            return alive;
        }

        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            ForEach(withChildren, ps =>
            {
                ps.Sync();
                if (restart) ps.m_Time = 0f;
                ps.m_Time += Math.Max(0f, t);
                ps.m_State = State.Paused; // Unity leaves a simulated system paused
            });
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity spawns count particles at once.
        /// </summary>
        public void Emit(int count) { }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
