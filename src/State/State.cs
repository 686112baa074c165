/*
 * Abstract base for one state of an owner of type T. It keeps the owner and declares entry,
 * per-frame, exit and 2D physics handlers, which StateMachine calls on its current state.
 */
using UnityEngine;

//Purpose: Base State class that is used by all derrived states

namespace LanreVio.State
{
    public abstract class State<T>
    {
        protected T Owner;

        #region Constructor
        public State(T owner)
        {
            Owner = owner;
        }
        #endregion

        public abstract void EnterState();
        public abstract void UpdateState();
        public abstract void ExitState();
        public abstract void OnCollisionEnter2D(Collision2D collision);
        public abstract void OnCollisionStay2D(Collision2D collision);
        public abstract void OnTriggerEnter2D(Collider2D collision);
        public abstract void OnTriggerStay2D(Collider2D collision);

    }
}
