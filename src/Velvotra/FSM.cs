using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Velvotra {
    /// <summary>
    /// Holds one machine per T. States form a tree under a root container. A change exits from the
    /// current state up to the shared ancestor, then enters down to the target.
    /// </summary>
    public class FSM<T> where T : struct, IConvertible {
        public StateChangedEvent OnStateChanged = new StateChangedEvent();
        FSMRunner runner;
        T lastState, currentState, queuedState;
        bool hasActiveState;// whether 'currentState' is meaningful (i.e. a state has been requested)
        FSMStateContainer rootStates;

        // State Changing/Transition
        bool isInTransition;
        private struct TransitionStep {
            public T state;
            public Operation op;
            public enum Operation {
                Enter,
                Exit
            }
        }

        /// <summary>
        /// Exits come first, deepest first, followed by enters, outermost first.
        /// </summary>
        Queue<TransitionStep> transitionSteps;

        // Assuming that 'queuedChange' may be interrupted and reactivated.
        IEnumerator queuedChange;

        Dictionary<T, IFSMState<T>> statesMap = new Dictionary<T, IFSMState<T>>();
        static FSM<T> instance;

        protected FSM (GameObject go) {
            runner = go.AddComponent<FSMRunner>();
            instance = this;
            rootStates = new FSMStateContainer(this);
        }

        // Util

        public FSMRunner GetRunner() {
            return runner;
        }

        // To each their own, I guess
        public FSMStateContainer AddState(T state, IFSMState<T> stateObject) {
            return rootStates.AddState(state, stateObject);
        }

        /// <summary>
        /// Returns false for an unknown state or one that is already current. Otherwise returns
        /// true, including when the request is only queued behind a running transition.
        /// </summary>
        public bool ChangeState(T newState, StateTransition transition = StateTransition.Safe) {
            // Same requested state as current. just do nothing.
            if (hasActiveState && newState.Equals(currentState)) {
                return false;
            }
            // Trying to set off non existing state.
            if (!statesMap.ContainsKey(newState)) {
                Debug.Log("No state with the name " + newState.ToString() + " can be found.");
                return false;
            }

            // Requested state change while in transition -- store new state 
            // and set enqueued operation.
            if (this.isInTransition) {
                // Only the latest request is kept. Several calls during one transition overwrite
                // queuedState, and a single waiting coroutine applies the last one.
                this.queuedState = newState;
                if (this.queuedChange == null) {
                    this.queuedChange = WaitForPreviousTransition();
                    this.runner.StartCoroutine(this.queuedChange);
                }
                return true;
            }

            // delete past queued action.
            this.queuedChange = null;

            var startStack = this.hasActiveState ? GetContainerStack(this.currentState) : null;
            var targetStack = GetContainerStack(newState);

            Queue<TransitionStep> transitionSteps = new Queue<TransitionStep>();

            // Do not exit shared states...?
            // If startStack was null, then this is a *start* state, so do not need to make an exit call
            int diffIndex = 0;
            if (startStack != null) {
                // Measures the common prefix of the two root-first paths; after the decrement,
                // diffIndex is the deepest shared container. Example: going from A/B/C to A/D
                // compares [root,A,B,C] with [root,A,D], so diffIndex is 1, C and B exit, and D
                // enters.
                for (int m = Mathf.Min(startStack.Count, targetStack.Count);
                     diffIndex < m && startStack[diffIndex] == targetStack[diffIndex]; ++diffIndex)
                    ;
                --diffIndex;

                // Signal Exit
                for (int i = startStack.Count - 1; i > diffIndex; --i) {
                    var transitionStep = new TransitionStep();
                    transitionStep.op = TransitionStep.Operation.Exit;
                    transitionStep.state = startStack[i].GetState();
                    transitionSteps.Enqueue(transitionStep);
                }
            }

            // Signal Entry
            for (int i = diffIndex + 1; i < targetStack.Count; ++i) {
                var transitionStep = new TransitionStep();
                transitionStep.op = TransitionStep.Operation.Enter;
                transitionStep.state = targetStack[i].GetState();
                transitionSteps.Enqueue(transitionStep);
            }

            // Mark.
            this.transitionSteps = transitionSteps;
            this.isInTransition = true;

            // Run state changes
            runner.StartCoroutine(ProcessTransitionQueue());

            return true;
        }

        // Process transition queue -- read from it, run coroutines
        private IEnumerator ProcessTransitionQueue() {
            // Captured before any step runs, so it holds the state that was current when the
            // transition began.
            this.lastState = this.currentState;
            while (this.transitionSteps != null && this.transitionSteps.Count > 0) {
                var tr = this.transitionSteps.Dequeue();

                var trRoutine = tr.op == TransitionStep.Operation.Enter ?
                                        statesMap[tr.state].OnEnter() :
                                        statesMap[tr.state].OnExit();
                if (trRoutine != null) {
                    // Each step finishes before the next one starts, so exits and enters never
                    // overlap.
                    yield return runner.StartCoroutine(trRoutine);
                }

                if (tr.op == TransitionStep.Operation.Enter) {
                    this.currentState = tr.state;
                } else {
                    // set old state with parent state
                    var parent = statesMap[tr.state].container.GetParent();
                    // this new state could have a parent..? set current state
                    // to *parent's* state.
                    this.currentState = parent.GetState();
                }
            }

            // Done with state change
            this.isInTransition = false;
            // This is the only place hasActiveState becomes true. Until the first transition ends,
            // IsStateActive and GetLastState treat the machine as having no state.
            this.hasActiveState = true;
            this.OnStateChanged.Invoke(this.currentState);
        }

        // Find full stack (memoized)
        private List<FSMStateContainer> GetContainerStack(T state) {
            // Indexing throws for a state that was never added, which is why ChangeState checks
            // statesMap first.
            var container = statesMap[state].container;
            // Memoized stacks already
            if (container.stack != null) {
                return container.stack;
            }

            var stack = new List<FSMStateContainer>();

            for (var c = container; c != null; c = c.GetParent()) {
                // Inserting at 0 builds the path root-first, the order ChangeState compares in.
                stack.Insert(0, c);
            }

            container.stack = stack;
            return stack;
        }

        // Coroutine that waits until previous transition finishes, before 
        // enqueuing state change.
        private IEnumerator WaitForPreviousTransition() {
            // Polls once per frame until the running transition ends, then issues the latest
            // queued request.
            while (this.isInTransition) {
                yield return null;
            }

            // do actual state change
            ChangeState(this.queuedState);
        }

        public T GetLastState() {
            if (!hasActiveState) return default(T);
            return lastState;
        }

        public T GetState() {
            return currentState;
        }

        public bool IsStateActive(T state) {
            if (!hasActiveState) return false;

            var path = GetContainerStack(currentState);
            foreach (var container in path) {
                // don't check first state in stack, which is default-constructed
                if (!container.IsRoot() && container.GetState().Equals(state)) {
                    return true;
                }
            }
            return false;
        }

        public bool IsInTransition() {
            return isInTransition;
        }

        // Get the *one* FSM instance. fsm stored statically.
        public static FSM<T> Instantiate(GameObject go) {
            // Later calls ignore go and return the existing machine.
            if (instance == null)
                instance = new FSM<T>(go);

            return instance;
        }

        // destroy instance of FSM; can't make new states either, bleh
        public static void ClearInstance() {
            // Drops only the static reference. The FSMRunner component stays on its GameObject.
            instance = null;
        }

        public static FSM<T> GetInstance() {
            return instance;
        }

        public static void Reset() {
            // Requires an instance. Destroying the runner also stops any coroutines started on it.
            GameObject.Destroy(instance.runner);
            instance = null;
        }

        // FSM States Are stored in tree structure
        // node with state and state object (may be null if root,
        // else can be cast as an IFSMState).
        public class FSMStateContainer {
            // This is the *only* way to get into the stack...
            public List<FSMStateContainer> stack;
            // Root check (container initialized by passing in FSM)
            bool isRoot;
            // Properties of this container.
            // -- No children.. just stack of parents, eh?
            T state;
            IFSMState<T> stateObject;
            FSM<T> fsm;
            FSMStateContainer parent;

            /// <summary>
            /// The root keeps default(T) and a null parent, which ends the parent walk in
            /// GetContainerStack.
            /// </summary>
            public FSMStateContainer(FSM<T> fsmRef) {
                fsm = fsmRef;
                isRoot = true;
            }

            public FSMStateContainer(FSM<T> fsmRef, T stateVal, IFSMState<T> stateObj, FSMStateContainer parentCtn) {
                fsm = fsmRef;
                state = stateVal;
                stateObject = stateObj;
                parent = parentCtn;
            }

            // variable naming is highly inaccurate. should be more along lines of goName, goObject
            // but for consistency state object is used. isClass param...?
            public FSMStateContainer AddState(T state, IFSMState<T> stateObj) {
                // statesMap is shared by the whole tree, so a state value can appear only once
                // anywhere in it. A duplicate returns null.
                if (fsm.statesMap.ContainsKey(state)) {
                    Debug.Log("State " + state.ToString() + " added twice");
                    return null;
                }
                var container = new FSMStateContainer(fsm, state, stateObj, this);
                fsm.statesMap.Add(state, stateObj);
                stateObj.state = state;
                stateObj.container = container;
                return container;
            }

            // Getters
            public T GetState() {
                return state;
            }
            public IFSMState<T> GetStateObject() {
                return stateObject;
            }
            public FSMStateContainer GetParent() {
                return parent;
            }
            public bool IsRoot() {
                return isRoot;
            }
        }

        // Event for state changing.
        public class StateChangedEvent : UnityEvent<T> { }
    }

    public class FSMRunner : MonoBehaviour {
        public static void DoNothing() {
            // no-op
        }

        public static void DoNothingCollider(Collider other) {
            // no-op
        }

        public static void DoNothingCollision(Collision other) {
            // no-op
        }

        public static IEnumerator DoNothingCoroutine() {
            yield break;
        }
    }
}
