/*
 * Drives the football: it applies kick forces, tracks the kind of kick in flight, and turns
 * collisions into signals through GlobalContext.SignalManager. A kick sets KickType, then ground,
 * goal and kill contacts decide when the attempt ends, and ResetBall returns KickType to None so
 * the next kick is accepted. isResetting stops the delayed reset from starting twice and is
 * cleared only by ResetBall. The sprite comes from BallDatas at the saved in-use index, except in
 * the Tutorial scene, which uses the first entry.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
    public enum KickType
    {
        None,
        Kick,
        Bicycle,
        Volley,
        Lift
    }

    public class BallController : MonoBehaviour
    {
        public Rigidbody2D RigidBody2D;
        public KickType KickType = KickType.None;
        public BallData[] BallDatas;

        // Ball Collision flags
        public bool IsCrossbarHit;
        public bool IsBalloonShot;
        public bool IsBirdHit;

        bool isSounded;
        bool isResetting;
        int numBounces;

        ShopManager shopManager;

        void Start()
        {
            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                int ballIndex = PlayerPrefs.GetInt(GameData.BallInUse, 0);
                gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[ballIndex].BallSkin;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[0].BallSkin;
            }
        }

        public void Kick(Vector2 force, KickType kickType)
        {
            // The kick sound is signalled on every call, even when the checks below ignore the
            // kick.
            GlobalContext.SignalManager.Invoke<PlaySound>("kick");
            // A lift is accepted only from rest; velocity is zeroed first and no kick signal is
            // sent.
            if (kickType == KickType.Lift)
            {
                if (KickType == KickType.None)
                {
                    RigidBody2D.velocity = Vector2.zero;
                    RigidBody2D.AddForce(force);
                    KickType = kickType;
                }
            }
            else if (KickType == KickType.None || KickType == KickType.Lift)
            {
                // A full kick is allowed from rest or during a lift, adding force on top of any
                // lift velocity; bounces and the crossbar flag start fresh.
                RigidBody2D.AddForce(force);
                KickType = kickType;
                numBounces = 0;
                IsCrossbarHit = false;
                GlobalContext.SignalManager.Invoke<BallKickedSignal>(this);
            }
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (coll.gameObject.tag == "ground" && !isResetting)
            {
                // Kick and bicycle shots end on the first ground contact, a volley on its second
                // bounce; a lift landing just returns to None so the ball can be kicked again.
                if (KickType == KickType.Kick || KickType == KickType.Bicycle)
                {
                    StartCoroutine(WaitToResetBall());

                }
                else if (KickType == KickType.Volley)
                {
                    numBounces++;
                    if (numBounces >= 2)
                    {
                        StartCoroutine(WaitToResetBall());
                    }
                } 
                else if (KickType == KickType.Lift)
                {
                    KickType = KickType.None;
                }
			} 
            else if (coll.gameObject.tag == "goal")
            {
				GlobalContext.SignalManager.Invoke<BallHitGoalSignal>(this);
                // Only the goal child named front counts as the crossbar, once per kick; other
                // goal parts play the net sound at most once while isSounded stays set.
                if (IsCrossbarHit == false && coll.gameObject.name == "front")
                {
                    IsCrossbarHit = true;
					GlobalContext.SignalManager.Invoke<BallHitCrossbarSignal>(this);
                }
				else if (isSounded == false && coll.gameObject.name != "front" && IsCrossbarHit == false)
                {
					GlobalContext.SignalManager.Invoke<PlaySound>("net");
                    isSounded = true;
                }
                // Repeated goal contacts are harmless because WaitToResetBall does nothing once
                // isResetting is set.
                StartCoroutine(WaitToResetBall());
            }
            else if (coll.gameObject.tag == "kill")
            {
                if (!isResetting)
                {
					GlobalContext.SignalManager.Invoke<BallKickCompleteSignal>(this);
                    ResetBall();
                }
            } 
            else if (coll.gameObject.tag == "Balloon")
            {
				IsBalloonShot = true;
            }
            else if (coll.gameObject.tag == "bird")
            {
                // Both the ball's flag and the bird's isHit must be clear, so a bird reacts once;
                // ResetBall does not clear IsBirdHit.
                if (IsBirdHit == false && coll.gameObject.GetComponent<BirdController>().isHit == false)
                {
                    IsBirdHit = true;
                    coll.gameObject.GetComponent<BirdController>().animateFlight2();
                    GlobalContext.SignalManager.Invoke<BallHitBirdSignal>(this);
                }
            }
        }

        public void ResetForces()
        {
            RigidBody2D.velocity = Vector3.zero;
            RigidBody2D.angularVelocity = 0;
        }

        /// <summary>
        /// Also stops a pending WaitToResetBall; IsCrossbarHit is left set and is cleared by the
        /// next non-lift kick.
        /// </summary>
        public void ResetBall()
        {
            
            RigidBody2D.velocity = Vector3.zero;
            RigidBody2D.angularVelocity = 0;
            numBounces = 0;
            isResetting = false;
            KickType = KickType.None;
			IsBalloonShot = false;
            StopAllCoroutines();
			GlobalContext.SignalManager.Invoke<BallResetSignal>(this);
        }

        public void UpdateSkin()
        {
            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                int ballIndex = PlayerPrefs.GetInt(GameData.BallInUse, 0);
                gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[ballIndex].BallSkin;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[0].BallSkin;
            }
        }

        IEnumerator WaitToResetBall()
        {
            if (!isResetting)
            {
                isResetting = true;
                GlobalContext.SignalManager.Invoke<BallKickCompleteSignal>(this);
                // After one second the ball shrinks to zero scale over 0.3 seconds, and ResetBall
                // runs when that tween completes.
                yield return new WaitForSeconds(1.0f);
                transform.DOScale(0, 0.3f).OnComplete(() =>
                {
                    ResetBall();
                });
            }
        }
    }
}
