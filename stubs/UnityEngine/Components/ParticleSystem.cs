// Stand-in for UnityEngine.ParticleSystem: play/stop state on the scaled clock; nothing is emitted or drawn.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Only the constant mode of Unity's MinMaxCurve is modelled; its curve and
        /// random-between-values modes are absent.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
        }

        // Unity's defaults for a new system; the prefab values are not here.
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        MinMaxCurve startLifetime = 5f;

        bool emitting;
        float playTime;
        float stopTime = float.NegativeInfinity;

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return emitting && (loop || Time.time - playTime < duration); } }

        // Alive while emitting or while the last emitted particles still live.
        public bool IsAlive()
        {
            if (isPlaying)
                return true;
            float end = emitting ? playTime + duration : stopTime;
            return Time.time < end + startLifetime.constant;
        }

        public void Play()
        {
            if (!isPlaying)
                playTime = Time.time;
            emitting = true;
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        /// <summary>
        /// withChildren is ignored because this stub has no child systems, whereas Unity also stops
        /// child particle systems when it is true.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            if (emitting)
                stopTime = loop ? Time.time : Mathf.Min(Time.time, playTime + duration);
            emitting = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                stopTime = float.NegativeInfinity;
        }

        void OnEnable()
        {
            if (playOnAwake)
                Play();
        }
    }
}
