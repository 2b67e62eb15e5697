/*
 * Marks a ball as having passed the balloon when a collider tagged ball enters this trigger,
 * setting IsBalloonShot on the ball controller type used by the active scene: Gameplay, Tutorial
 * or Cup. Other scenes do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
    public class BalloonTrigger : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collider) {
            if (collider.tag == "ball") {
                if (SceneManager.GetActiveScene ().name == "Gameplay") {
                    collider.GetComponent<BallController>().IsBalloonShot = true;
                } else if (SceneManager.GetActiveScene ().name == "Tutorial") {
                    collider.GetComponent<TutorialBallController>().IsBalloonShot = true;
                } else if (SceneManager.GetActiveScene ().name == "Cup") {
                    collider.GetComponent<CupBallController>().IsBalloonShot = true;
                }
            }
        }
    }
}
