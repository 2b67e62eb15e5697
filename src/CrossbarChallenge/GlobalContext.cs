/*
 * Keeps one context object alive across scenes. The first instance survives scene loads, builds
 * the SimpleSignals manager as its child plus a persistent event system, and, when started from
 * the main menu, loads six more scenes additively. Components call RegisterForSignals from their
 * own Start; calls made before the manager exists are queued in instanceList and bound when
 * CreateSignalManager runs, so registration works in any Start order. Later copies of this object
 * destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{ 
    public class GlobalContext : MonoBehaviour
    {
		private static GlobalContext theInstance = null;
        public EventSystem EventSystemPrefab;

        public static SimpleSignals.SignalManager SignalManager { get; private set; }

        private static List<MonoBehaviour> instanceList;
        private void Start()
        {
			// A second copy removes its object and component, so only the first one holds the
			// signal manager.
			if (theInstance != null)
			{
                Destroy(gameObject);
                DestroyImmediate(this);
			}
			else
			{
				DontDestroyOnLoad(gameObject);
				// theInstance must be set before CreateSignalManager, because
				// CreateChildGameObject parents the new manager under it.
				theInstance = this;
                CreateSignalManager();

                EventSystem eventSystem = Instantiate(EventSystemPrefab, Vector3.zero, Quaternion.identity);
                eventSystem.name = "EventSystem";
                DontDestroyOnLoad(eventSystem.gameObject);


                Scene currentScene = SceneManager.GetActiveScene();

				RegisterForSignals(this);

                if (currentScene.name == "MainMenu")
                {
                    SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Additive);
                    SceneManager.LoadSceneAsync("GameMenus", LoadSceneMode.Additive);
                    SceneManager.LoadSceneAsync("Shop", LoadSceneMode.Additive);
                    SceneManager.LoadSceneAsync("Gameplay", LoadSceneMode.Additive);
                    SceneManager.LoadSceneAsync("Cup", LoadSceneMode.Additive);
					SceneManager.LoadSceneAsync("CupSelection", LoadSceneMode.Additive);
                }
			}
        }

		public static void RegisterForSignals(MonoBehaviour instance)
		{
            if (SignalManager == null)
            {
                if (instanceList == null)
                {
					instanceList = new List<MonoBehaviour>();
                }
                instanceList.Add(instance);
            }
            else
            {
                SimpleSignals.SignalManager.BindSignals(SignalManager, instance);
            }
		}

        protected void CreateSignalManager()
        {
            Debug.LogWarning("Creating Signal Manager");
            SignalManager = CreateChildGameObject<SimpleSignals.SignalManager>();
            // Signal types are registered before any binding; then the context itself is bound,
            // then each queued instance, and the queue is emptied.
            SignalManager.RegisterSignalTypes(null);
            SimpleSignals.SignalManager.BindSignals(SignalManager, theInstance);

            if (instanceList != null && instanceList.Count > 0)
            {
                foreach (var instance in instanceList)
                {
                    SimpleSignals.SignalManager.BindSignals(SignalManager, instance);
                }
                instanceList.Clear();
            }
        }

        protected T CreateChildGameObject<T>() where T : MonoBehaviour
        {
            var type = typeof(T);
            Debug.Log($"Create {type.Name}");
            var go = new GameObject();
            go.transform.parent = theInstance.transform;

            go.name = type.Name;
            return go.AddComponent<T>();
        }
    }
}
