/*
 * Turns a single touch into a tap or swipe signal for the current scene. Update follows one finger
 * by its id: it calls OnPointerDown when a touch starts away from interactive UI and OnPointerUp
 * when that finger lifts, while a cancelled touch drops the gesture. OnPointerUp measures the drag
 * and the time since the press, then raises the Gameplay, Tutorial or Cup version of the signal
 * based on the active scene's name. Input is off where a WorldMapScreen exists at start, until a
 * SetInputEnabled signal turns it on.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleSignals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
    public class TouchInputController : MonoBehaviour
    {
        #region Tweaks

        /// <summary>
        /// A release is a swipe when the drag is longer than this; at or below it, the release is a
        /// tap.
        /// </summary>
        float swipeThreshold = 10f; // pixels
        
        #endregion

        Vector2 pointerDownPosition = Vector2.zero;
        /// <summary>
        /// Null when no press is in progress. It is set on press and cleared once the release is
        /// handled.
        /// </summary>
        float? timeSwipeBegan;
        public bool IsEnabled;

        /// <summary>
        /// -1 means no finger is being tracked.
        /// </summary>
        int touchFingerId = -1;
        /// <summary>
        /// Keeps one press from raising more than one signal.
        /// </summary>
        bool releaseHandled;

        void Start()
        {
            GlobalContext.RegisterForSignals( this );

            if (FindObjectOfType<WorldMapScreen>() != null)
            {
                IsEnabled = false;
            }
        }

        [ListenTo( typeof( SetInputEnabled ), ListenerType.Every )]
        public void OnSetInputEnabled( bool value )
        {
            IsEnabled = value;
            Debug.Log( "Input Enabled");
        }

        bool IsOverInteractiveElement()
        {
            // Raycasts at the pointer position and checks only the tag of the topmost hit.
            PointerEventData pointerData = new PointerEventData(EventSystem.current);

            pointerData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll( pointerData, results );

            if(results.Count > 0)
            {
                if(results[0].gameObject.tag == "interactive")
                {
                    return true;
                }
            }

            return false;
        }

        void Update()
        {
            if (!IsEnabled)
                return;

            // One touch

            if ( Input.touchCount > 0 )
            {
                // Only the first touch in Input.touches can start a gesture, and only while no
                // finger is tracked; extra fingers are ignored until it ends.
                if ( touchFingerId < 0 && !IsOverInteractiveElement() )
                {
                    var touch = Input.touches.First();

                    touchFingerId = touch.fingerId;

                    OnPointerDown( touch.position );
                }
                else
                {
                    // Each frame, only the tracked finger is checked for lifting or cancelling;
                    // other fingers are skipped.
                    foreach ( var touch in Input.touches )
                    {
                        if ( touch.fingerId == touchFingerId && touch.phase == TouchPhase.Ended )
                        {
                            OnPointerUp( touch.position );
                            touchFingerId = -1;
                            break;
                        }
                        // A cancelled touch ends the gesture without a tap or swipe.
                        if ( touch.fingerId == touchFingerId && touch.phase == TouchPhase.Canceled )
                        {
                            touchFingerId = -1;
                            break;
                        }
                    }
                }
            }
        }

        public void OnPointerDown( Vector2 position )
        {
            // Unscaled time keeps swipe duration independent of Time.timeScale.
            timeSwipeBegan = Time.unscaledTime;
            pointerDownPosition = position;
            releaseHandled = false;
        }

        public void OnPointerUp( Vector2 position )
        {
            if ( !releaseHandled && timeSwipeBegan.HasValue )
            {
                float duration = Time.unscaledTime - timeSwipeBegan.Value;
                Vector2 swipeVector = position - pointerDownPosition;

                // For example, a drag of (6, 8) has length 10, which is not above 10, so it is a
                // tap. A drag of (9, 9), about 12.7 long, is a swipe.
                if ( swipeVector.magnitude > swipeThreshold )
                {
                    // In a scene with any other name, no signal is raised.
                    if ( SceneManager.GetActiveScene().name == "Gameplay" )
                        GlobalContext.SignalManager.Invoke<SwipeInputSignal>( swipeVector, duration );

                    if ( SceneManager.GetActiveScene().name == "Tutorial" )
                        GlobalContext.SignalManager.Invoke<TutorialSwipeInputSignal>( swipeVector, duration );

                    if ( SceneManager.GetActiveScene().name == "Cup" )
                        GlobalContext.SignalManager.Invoke<CupSwipeInputSignal>( swipeVector, duration );
                }
                else
                {
                    if ( SceneManager.GetActiveScene().name == "Gameplay" )
                        GlobalContext.SignalManager.Invoke<TapInputSignal>();

                    if ( SceneManager.GetActiveScene().name == "Tutorial" )
                        GlobalContext.SignalManager.Invoke<TutorialTapInputSignal>();

                    // The Cup tap signal also carries the drag and the duration, unlike the other
                    // tap signals.
                    if ( SceneManager.GetActiveScene().name == "Cup" )
                        GlobalContext.SignalManager.Invoke<CupTapInputSignal>( swipeVector, duration );
                }

                timeSwipeBegan = null;
                releaseHandled = true;
            }
        }
    }
}
