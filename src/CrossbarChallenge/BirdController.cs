/*
 * Moves a flying obstacle, a bird or a UFO, leftward and reacts when the ball hits it. Update sets
 * the Rigidbody2D velocity back to movementSpeed units per second leftward every frame, and
 * touching an object tagged kill destroys it. animateFlight2 marks it hit and switches a bird to
 * its second flight animation or swaps a UFO's sprite objects.
 */
using UnityEngine;

namespace CrossbarChallenge
{
	public enum FlyingObjectType
	{
		Bird,
		UFO
	}

  
    public class BirdController : MonoBehaviour
    {

		public GameObject sprite1;
		public GameObject sprite2;

		public FlyingObjectType flyingObjectType;

      
        public float movementSpeed = 20;

        public bool isHit = false;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // 2D left movement direction
            Vector2 movementDirection = new Vector2(-1, 0);

            // Set the velocity of the object using previously calculated vector
            GetComponent<Rigidbody2D>().velocity = movementDirection * movementSpeed;
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.tag == "kill")
            {
                Destroy(gameObject);
            }
        }

        public void animateFlight2()
        {
			if (flyingObjectType.ToString () == "Bird") {
				GlobalContext.SignalManager.Invoke<PlaySound> ("birdhit");

				Animator animator = gameObject.GetComponent<Animator> ();
				// isHit is what BallController checks so the same object is not hit twice.
				animator.SetBool ("flight2", true);
				isHit = true;
			} else {
				GlobalContext.SignalManager.Invoke<PlaySound> ("ufohit");

				isHit = true;
				sprite1.SetActive (false);
				sprite2.SetActive (true);

			}

        }
    }
}
