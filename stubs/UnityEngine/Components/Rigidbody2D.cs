// Stand-in for UnityEngine.Rigidbody2D: keeps gravity scale and velocity; forces change the velocity (no simulation).
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        // A Force acts over one physics step of this length.
        const float FixedStep = 0.02f;

        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : FixedStep) / mass;
        }
    }
}
