// Stand-in for UnityEngine Animation and Animator: the clip or state played is kept; an Animation clip plays for a fixed second.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        // Clips live in asset files that are not here; each one lasts this long on the scaled clock.
        const float ClipLength = 1f;

        string playing;
        float startTime;

        public bool isPlaying { get { return playing != null && Time.time - startTime < ClipLength; } }

        public bool Play(string animation)
        {
            playing = animation;
            startTime = Time.time;
            return true;
        }

        public bool IsPlaying(string name) { return isPlaying && playing == name; }

        public void Stop() { playing = null; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public bool IsName(string name) { return this.name == name; }
    }

    public class Animator : Behaviour
    {
        string state;

        public void Play(string stateName) { state = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = state };
        }
    }
}
