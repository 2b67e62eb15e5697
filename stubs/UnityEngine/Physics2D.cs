// Stand-in for Unity's 2D physics types (the Unity engine is not available here): no solver. Rigidbody2D
// keeps velocity and its forces change it; contacts come from the host, which builds a Collision2D and
// calls the components' OnCollisionEnter2D / OnTriggerEnter2D.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        public RigidbodyType2D bodyType;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        // Impulse: velocity += force / mass; Force (over one physics step): velocity += force * fixedDeltaTime / mass.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            float m = mass > 0f ? mass : 1f;
            velocity += mode == ForceMode2D.Impulse ? force / m : force * Time.fixedDeltaTime / m;
        }

        public void AddTorque(float torque)
        {
            AddTorque(torque, ForceMode2D.Force);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            float m = mass > 0f ? mass : 1f;
            angularVelocity += (mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime) / m * Mathf.Rad2Deg;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        // Host constructor (Unity makes these in its solver): the other object and the relative velocity.
        public Collision2D(GameObject other, Vector2 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }

        public GameObject gameObject { get; }

        public Vector2 relativeVelocity { get; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Collider2D collider
        {
            get { return gameObject.GetComponent<Collider2D>(); }
        }
    }
}
