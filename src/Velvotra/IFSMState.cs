using System.Collections;
using System.Collections.Generic;
using System;

namespace Velvotra {
    // Public constraint so can be overriden in state machine.
    public abstract class IFSMState<T> where T : struct, IConvertible {
        /// <summary>
        /// AddState sets state and container, and the FSM reads container to find the parent after
        /// an exit.
        /// </summary>
        public T state;
        public FSM<T>.FSMStateContainer container;

        // Coroutines
        public abstract IEnumerator OnEnter();
        /// <summary>
        /// Either coroutine may return null, which the FSM treats as a step that finishes at once.
        /// </summary>
        public abstract IEnumerator OnExit();

        public void Finally() {
        }
    }
}
