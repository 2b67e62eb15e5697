/*
 * Drives the cup-mode ball: it picks the ball's sprite from the saved ball index, applies kick
 * forces, and uses collisions to decide when a shot is over and the ball must reset. Kick stores
 * the kind of shot in KickType, and OnCollisionEnter2D branches on the tag of what was hit and on
 * that kind. Ground, goal and kill contacts end a shot through WaitToResetBall or ResetBall, and
 * both broadcast signals for other listeners. WaitToResetBall sets isResetting and ResetBall
 * clears it, which keeps a pending reset from being started twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
	public class CupBallController : MonoBehaviour
	{
		public Rigidbody2D RigidBody2D;
		public KickType KickType;
		public BallData[] BallDatas;
		public bool IsCrossbarHit = false;
		public bool IsBalloonShot = false;

		bool isSounded = false;
		bool isResetting = false;
		int numBounces = 0;


		private void Start()
		{
			// The saved index is used directly on BallDatas, so it must be below BallDatas.Length.
			int ballIndex = PlayerPrefs.GetInt(GameData.BallInUse, 0);

			gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[ballIndex].BallSkin;

		}


		public void Kick( Vector2 force, KickType kickType )
		{
			GlobalContext.SignalManager.Invoke<PlaySound>( "kick" );

			// A lift is taken only while no shot is active. Velocity is cleared first so the force
			// acts from rest, and the bounce count, crossbar flag and kicked signal are left
			// alone.
			if ( kickType == KickType.Lift )
            {
				if(KickType == KickType.None)
                {
					RigidBody2D.velocity = Vector2.zero;
					RigidBody2D.AddForce( force );
					this.KickType = kickType;
				}
			}
			else if ( KickType == KickType.None || this.KickType == KickType.Lift )
			{
				// Other kicks are taken when idle or after a lift, so a lifted ball can be struck
				// in the air. Each one starts a fresh shot by clearing the bounce count and the
				// crossbar flag.
				RigidBody2D.AddForce( force );
				this.KickType = kickType;
				numBounces = 0;
				IsCrossbarHit = false;
				GlobalContext.SignalManager.Invoke<CupBallKickedSignal>( this );
			}
		}

		void OnCollisionEnter2D( Collision2D coll )
		{
			// Ground contacts are ignored while a reset is pending, so later bounces cannot
			// schedule another one.
			if ( coll.gameObject.tag == "ground" && !isResetting)
			{
				if ( KickType == KickType.Kick || KickType == KickType.Bicycle )
				{
					StartCoroutine( WaitToResetBall() );
				}
				else if ( KickType == KickType.Volley )
				{
					//Two bounces just get reset
					numBounces++;

					// A volley ends on its second ground contact: the first raises numBounces to
					// 1, and the second raises it to 2 and starts the reset.
					if ( numBounces >= 2 )
					{
						StartCoroutine( WaitToResetBall() );
					}
				}
				else if ( KickType == KickType.Lift )
				{
					// A lifted ball that lands goes back to idle, so it can be lifted or kicked
					// again.
					KickType = KickType.None;
				}

	
			}

			else if ( coll.gameObject.tag == "goal" )
			{
				//All shots apply here

				GlobalContext.SignalManager.Invoke<CupBallHitGoalSignal>( this );


				// Only the first "front" contact of a shot counts as a crossbar hit, because
				// IsCrossbarHit is cleared only by the next accepted kick.
				if ( coll.gameObject.name == "front" && !IsCrossbarHit)
				{
					IsCrossbarHit = true;

					GlobalContext.SignalManager.Invoke<CupBallHitCrossbarSignal>( this );
				}
				else
				{
					// isSounded is set here and never cleared in this class, so the net sound
					// plays once per instance.
					if ( !isSounded && coll.gameObject.name != "front" && !IsCrossbarHit )
					{
						GlobalContext.SignalManager.Invoke<PlaySound>( "net" );
						isSounded = true;
					}

				}

				// Every goal contact asks for a reset, and WaitToResetBall ignores the request
				// while one is already pending.
				StartCoroutine( WaitToResetBall() );
			}

			else if ( coll.gameObject.tag == "kill" )
			{
				// A kill zone resets at once, skipping the delay and the shrink, unless a delayed
				// reset is already under way.
				if(!isResetting)
                {
					GlobalContext.SignalManager.Invoke<CupBallKickCompleteSignal>( this );
					ResetBall();
				}

			}

			else if ( coll.gameObject.tag == "Balloon")
            {
				IsBalloonShot = true;
            }
		}

		/// <summary>
		/// Stops motion but keeps the shot state, unlike ResetBall.
		/// </summary>
		public void ResetForces()
        {
			RigidBody2D.velocity = Vector3.zero;
			RigidBody2D.angularVelocity = 0;
		}

		/// <summary>
		/// Returns the ball to idle shot state. StopAllCoroutines cancels a pending WaitToResetBall
		/// wait. Position and scale are not restored here.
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

			GlobalContext.SignalManager.Invoke<CupBallResetSignal>( this );
		}

		public void UpdateSkin()
		{
			// The tutorial always uses the first skin, whatever choice is saved.
			if ( SceneManager.GetActiveScene().name != "Tutorial" )
			{
				int ballIndex = PlayerPrefs.GetInt( GameData.BallInUse, 0 );
				gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[ballIndex].BallSkin;
			}
			else
			{
				gameObject.GetComponent<SpriteRenderer>().sprite = BallDatas[0].BallSkin;
			}
		}

		/// <summary>
		/// Signals completion at once, waits one second, then shrinks the ball to zero over 0.3 s
		/// before ResetBall. isResetting stays true the whole time.
		/// </summary>
		IEnumerator WaitToResetBall()
		{
			if(!isResetting)
            {
				isResetting = true;

				GlobalContext.SignalManager.Invoke<CupBallKickCompleteSignal>( this );

				yield return new WaitForSeconds( 1.0f );

				transform.DOScale( 0, 0.3f ).OnComplete( () =>
				{
					ResetBall();
				} );
			}
		}
	}
}
