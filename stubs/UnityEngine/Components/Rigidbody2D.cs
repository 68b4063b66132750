// Stand-in for UnityEngine.Rigidbody2D: gravity scale and velocity; forces change the velocity, and each frame the engine moves the body by its velocity and gravity (no collisions).
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        // A Force acts over one physics step of this length.
        const float FixedStep = 0.02f;
        // Unity's default 2D gravity.
        internal static readonly Vector2 Gravity = new Vector2(0f, -9.81f);

        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        public Rigidbody2D()
        {
            Engine.bodies.Add(this);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : FixedStep) / mass;
        }
    }
}
