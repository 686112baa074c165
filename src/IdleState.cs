/*
 * Waits for the enemy to see the player. While the player is inside a trigger, a raycast from the
 * enemy toward the player decides whether the line of sight is clear, and a clear sight latches a
 * flag. The switch to the alert state waits until that flag is set and the player's state machine
 * is in its Ready state. Leaving this state hides the detection radius object.
 */
using System;
using UnityEngine;

namespace LanreVio.State
{
    public class IdleState : State<Enemy>
    {
        /// <summary>
        /// Set to true by the trigger callbacks and never cleared in this class, so one sighting is
        /// enough even if the player later hides.
        /// </summary>
        private bool playerSpotted;

        public IdleState(Enemy owner) : base(owner)
        {
        }

        public override void EnterState()
        {
            // Starts the Idle clip at a random normalized time from 0 to 1, so enemies that enter
            // together do not animate in step.
            Owner.Animator.Play("Idle", -1, UnityEngine.Random.Range(0, 1f));
        }

        public override void UpdateState()
        {
            // A spotted player who is in any state other than Ready leaves the enemy idle, and the
            // alert fires on the first frame the player enters Ready.
            if (playerSpotted && Player.PlayerRef.StateMachine.CurrentState == Player.PlayerRef.Ready)
            {
                Owner.StateMachine.ChangeState(Owner.Alert);
            }
        }

        public override void ExitState()
        {
            
            Owner.DetectionRadiusObj.SetActive(false);
        }

        #region " Idle State does not implement collsion events "
        public override void OnCollisionEnter2D(Collision2D collision)
        {
            
        }

        public override void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject == Player.PlayerRef.gameObject)
            {

                // The ray is limited to DetectionRange and only hits layers in DetectionMask, so a
                // blocking collider on a masked layer between them is hit first and the player
                // counts as unseen.
                RaycastHit2D hit = Physics2D.Raycast(Owner.transform.position, collision.gameObject.transform.position - Owner.transform.position, Owner.DetectionRange, Owner.DetectionMask);
                // Draws the ray's full range in the editor's scene view for tuning and has no
                // effect on the game.
                Debug.DrawLine(Owner.transform.position, Owner.transform.position + (collision.gameObject.transform.position - Owner.transform.position).normalized * Owner.DetectionRange);

                if (hit)
                {
                    // Any collider tagged Player counts, including ones that are not on the
                    // player's own object.
                    if (hit.collider.tag == "Player")
                    {
                        playerSpotted = true;
                    }
                }


            }
        }

        /// <summary>
        /// Repeats the sight test on every physics step while the player stays inside, so a player
        /// who steps out from cover can still be spotted.
        /// </summary>
        public override void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.gameObject == Player.PlayerRef.gameObject)
            {

                RaycastHit2D hit = Physics2D.Raycast(Owner.transform.position, collision.gameObject.transform.position - Owner.transform.position, Owner.DetectionRange, Owner.DetectionMask);
                Debug.DrawLine(Owner.transform.position, Owner.transform.position + (collision.gameObject.transform.position - Owner.transform.position).normalized * Owner.DetectionRange);

                if (hit)
                {
                    if (hit.collider.tag == "Player")
                    {
                        playerSpotted = true;
                    }
                }


            }
        }


        #endregion

        #region NotImplemented
        public override void OnCollisionStay2D(Collision2D collision)
        {
        }
        #endregion
    }
}
