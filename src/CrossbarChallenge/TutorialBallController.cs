/*
 * Tracks the tutorial ball's kick state and turns its collisions into tutorial signals. Kick sets
 * KickType, which decides how ground contact ends an attempt. Goal, ground and kill contacts lead
 * to TutorialBallKickCompleteSignal and then ResetBall, which clears the state and sends
 * TutorialBallResetSignal. isResetting keeps one attempt from completing twice.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;


namespace CrossbarChallenge
{
	public class TutorialBallController : MonoBehaviour {
		public Rigidbody2D RigidBody2D;
		public KickType KickType = KickType.None;
		
		public bool IsCrossbarHit;
		public bool IsBalloonShot;
		public bool IsBirdHit;

		/// <summary>
		/// Set once the net sound has played; ResetBall leaves it set, so later goals play no net
		/// sound.
		/// </summary>
		private bool isSounded;
		private bool isResetting = false;
		private int numBounces;
		
		// Use this for initialization
		void Start () {
			
		}
		
		
		/// <summary>
		/// The kick sound plays even when the kick is ignored. A Lift applies only from idle and
		/// zeroes velocity first. Other kinds apply from idle or after a lift, add force on top of
		/// the current motion, and start a fresh attempt.
		/// </summary>
		public void Kick(Vector2 force, KickType kickType){
			GlobalContext.SignalManager.Invoke<PlaySound>("kick");			
						
			if(kickType == KickType.Lift){
				if(this.KickType == KickType.None){
					RigidBody2D.velocity = Vector2.zero;
					RigidBody2D.AddForce(force);
					this.KickType = kickType;
				}			
			} else {
				
				if(this.KickType == KickType.None || this.KickType == KickType.Lift){
					RigidBody2D.AddForce(force);
					this.KickType = kickType;
					numBounces = 0;
					IsCrossbarHit = false;
					GlobalContext.SignalManager.Invoke<TutorialBallKickedSignal>(this);
				}							
			}
		}

		private void OnCollisionEnter2D(Collision2D coll) {
			if(coll.gameObject.tag == "ground" && !isResetting){				
				// Kick and Bicycle end on the first ground touch, and a Volley ends on its second
				// bounce. A Lift landing returns the ball to idle, ready for another kick.
				if(KickType == KickType.Kick || KickType == KickType.Bicycle){
					StartCoroutine(WaitToResetBall());
				} else 				
				if(KickType == KickType.Volley){
					numBounces++;
					if(numBounces >= 2){
						StartCoroutine(WaitToResetBall());
					}					
				} else if(KickType == KickType.Lift){
					KickType = KickType.None;
				}
			} else if(coll.gameObject.tag == "goal"){
				GlobalContext.SignalManager.Invoke<TutorialBallHitGoalSignal>(this);
				// Only the first front contact counts as a crossbar hit. The net sound needs a
				// non-front goal part hit before any crossbar hit.
				if(coll.gameObject.name == "front" && !IsCrossbarHit){
					IsCrossbarHit = true;
					GlobalContext.SignalManager.Invoke<TutorialBallHitCrossbarSignal>(this);
				} else if(!isSounded && coll.gameObject.name != "front" && !IsCrossbarHit){
					GlobalContext.SignalManager.Invoke<PlaySound>("net");
					isSounded = true;
				}
				StartCoroutine(WaitToResetBall());				
			} else if(coll.gameObject.tag == "kill"){
				if(!isResetting){
					GlobalContext.SignalManager.Invoke<TutorialBallKickCompleteSignal>(this);
					ResetBall ();
				}
			} else if (coll.gameObject.tag == "Balloon"){
				IsBalloonShot = true;
			}
		}

		public void ResetForces(){
			RigidBody2D.velocity = Vector3.zero;
			RigidBody2D.angularVelocity = 0f;
		}
		
		public void ResetBall(){
			RigidBody2D.velocity = Vector3.zero;
			RigidBody2D.angularVelocity = 0f;
			numBounces = 0;
			isResetting = false;
			this.KickType = KickType.None;
			IsBalloonShot = false;
			
			// Cancels any pending WaitToResetBall so it cannot run a second reset after this one.
			StopAllCoroutines();
			GlobalContext.SignalManager.Invoke<TutorialBallResetSignal>(this);
		}
		
		private IEnumerator WaitToResetBall(){
			if(!isResetting){
				isResetting = true;
				GlobalContext.SignalManager.Invoke<TutorialBallKickCompleteSignal>(this);
				yield return new WaitForSeconds(1f);
				// After a one-second pause the ball shrinks to zero over 0.3 seconds before
				// resetting; ResetBall does not restore the scale.
				transform.DOScale(0, 0.3f).OnComplete(() => {
					ResetBall();
				});
			}
		}
	}
}
