using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Velvotra.Pattern {
    // MonoSingleton must follow the singleton pattern, as such it 
    // is encouraged that all entry points into the application 
    // go through the singleton in this manner.
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
        /// <summary>
        /// Shared by every use of T. Awake or the Instance getter sets it, and its own destroy or
        /// quit clears it.
        /// </summary>
        protected static T instance;

        private bool persist;

        // Singleton magic.
        public static T Instance {
            get {
                if (instance == null) {
                    // Instance can be read before this object's Awake has run. OnAwake then runs
                    // here, and Awake later finds instance already set and skips it, so OnAwake
                    // runs once per object. Returns null when no T is in the scene.
                    instance = FindObjectOfType(typeof(T)) as T;

                    if (instance == null) {
                        return null;
                    }

                    instance.OnAwake();
                }
                return instance;
            }
        }

        public bool Persist {
            get { return persist; }
            protected set { persist = value; }
        }

        // patterns...:
        private void Awake() {
            if (instance == null) {
                instance = this as T;
                instance.OnAwake();
            } else if (instance != this) {
                print("[MonoSingleton] Destroying duplicate.");
                // Destroys the duplicate's whole GameObject, not just this component.
                Destroy(gameObject);
                return;
            }
            // persist is read here, so it must already be set when Awake runs.
            if (persist) {
                DontDestroyOnLoad(gameObject);
            }
        }

        // Lifecycle-related: Notify mono singleton of events in gamestate.
        protected virtual void OnAwake() { }

        private void OnApplicationQuit() {
            instance = null;
        }

        private void OnDestroy() {
            if (instance == this) {
                instance = null;
            }
        }
    }
}
