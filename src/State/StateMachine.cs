/*
 * Holds one current state for an owner and forwards Update and the 2D collision and trigger calls
 * to it, skipping them while no state is set.
 */
using UnityEngine;

//Purpose: generic State Machine that can be used by any object
namespace LanreVio.State
{
    public class StateMachine<T>
    {
        public T Owner;
        public State<T> CurrentState { get; private set; }

        public StateMachine(T owner)
        {
            this.Owner = owner;
            CurrentState = null;
        }

        /// <summary>
        /// Exits the old state before entering the new one. CurrentState is already the new state
        /// while its EnterState runs, and passing the current state again exits and re-enters it.
        /// Null is allowed and leaves the machine idle.
        /// </summary>
        public void ChangeState(State<T> newState)
        {
            if (CurrentState != null)
            {
                CurrentState.ExitState();
            }

            CurrentState = newState;

            if (CurrentState != null)
            {
                CurrentState.EnterState();
            }
        }

        public void Update()
        {
            if (CurrentState != null)
            {
                CurrentState.UpdateState();
            }
        }

        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (CurrentState != null)
            {
                CurrentState.OnCollisionEnter2D(collision);
            }
        }

        public void OnCollisionStay2D(Collision2D collision)
        {
            if (CurrentState != null)
            {
                CurrentState.OnCollisionStay2D(collision);
            }
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (CurrentState != null)
            {
                CurrentState.OnTriggerEnter2D(collision);
            }
        }

        public void OnTriggerStay2D(Collider2D collision)
        {
            if (CurrentState != null)
            {
                CurrentState.OnTriggerStay2D(collision);
            }
        }
    }
}
