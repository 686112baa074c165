/*
 * Gives an enemy a countdown after it notices the player. Entering copies the player's Duration as
 * the grace time, adds the enemy to the player's AlertedEnemies, and starts the alert animation,
 * marker and sound. Each update either keeps counting down or hands control to the kill state,
 * aiming the attack left or right from the two x positions. Exiting hides the marker.
 */
using UnityEngine;

namespace LanreVio.State
{
    public class AlertState : State<Enemy>
    {
        /// <summary>
        /// Seconds left before the attack, counted down by frame time.
        /// </summary>
        private float enemyGrace;
        public float EnemyGrace { get => enemyGrace; }

        public AlertState(Enemy owner) : base(owner)
        {
        }

        public override void EnterState()
        {
            enemyGrace = Player.PlayerRef.Duration;
            Player.PlayerRef.AlertedEnemies.Add(Owner);
            Owner.Animator.Play("aEnemyAlert");
            Owner.AlertMarkerObj.SetActive(true);
            Owner.AudioSource.PlayOneShot(Owner.AlertSound);

        }

        public override void UpdateState()
        {
            // The check runs before the decrement, so the switch happens on the first update after
            // the timer has already gone below zero.
            if (enemyGrace < 0) //You have been seen
            {
                //Player on right of Enemy
                if (Owner.transform.position.x <= Player.PlayerRef.transform.position.x)
                {
                    // Equal x positions count as the player being on the right.
                    Owner.StateMachine.ChangeState(Owner.Kill.EnterState(true));
                }
                else
                {
                    Owner.StateMachine.ChangeState(Owner.Kill.EnterState(false));
                }
            }
            enemyGrace -= Time.deltaTime;
        }

        public override void ExitState()
        {
            Owner.AlertMarkerObj.SetActive(false);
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
