/*
 * Moves an enemy in to kill the player. The overload that takes a side plays the left or right
 * attack animation and returns the state itself, so it can be passed straight to ChangeState. Each
 * update slides the enemy toward the player until it is within KillRange, then puts the player
 * into its death state.
 */
using System;
using UnityEngine;

namespace LanreVio.State
{
    public class KillState : State<Enemy>
    {
        public KillState(Enemy owner) : base(owner)
        {
        }

        public override void EnterState()
        {
            Owner.AudioSource.PlayOneShot(Owner.AttackSound);
        }

        /// <summary>
        /// AlertState calls this before ChangeState, and the parameterless EnterState only plays
        /// the attack sound.
        /// </summary>
        public State<Enemy> EnterState(bool toRight)
        {
            if (toRight)
            {
                Owner.Animator.Play("Attack Right", -1, UnityEngine.Random.Range(0, 1f));
            }
            else
            {
                Owner.Animator.Play("Attack Left", -1, UnityEngine.Random.Range(0, 1f));
            }
            return (this);
        }

        public override void UpdateState()
        {
            // KillSpeed is in units per second, so a KillSpeed of 10 at 0.02 seconds a frame moves
            // 0.2 units, and MoveTowards never overshoots the player's position.
            if ((Player.PlayerRef.transform.position - Owner.transform.position).magnitude > Owner.KillRange)
            {
                Owner.transform.position = Vector2.MoveTowards(Owner.transform.position, Player.PlayerRef.transform.position, Owner.KillSpeed * Time.deltaTime);
            }
            else
            {
                // Without this guard the player would be sent into Death again on every frame the
                // enemy stays in range.
                if(Player.PlayerRef.StateMachine.CurrentState != Player.PlayerRef.Death)
                {
                    Player.PlayerRef.StateMachine.ChangeState(Player.PlayerRef.Death);
                }
            }
            
        }

        public override void ExitState()
        {
            
        }

        #region " Trigger and Collsion events are handled by the Idle State "
        public override void OnCollisionEnter2D(Collision2D collision)
        {
        }

        public override void OnCollisionStay2D(Collision2D collision)
        {
        }

        public override void OnTriggerEnter2D(Collider2D collision)
        {
        }

        public override void OnTriggerStay2D(Collider2D collision)
        {
        }
        #endregion
    }
}
