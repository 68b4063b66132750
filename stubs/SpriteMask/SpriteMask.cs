// Stand-in for the SpriteMask component (UnityEngine.SpriteMask): keeps its size, pivot and masked objects (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteMask : MonoBehaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public List<Transform> maskedObjects = new List<Transform>();
    }
}
