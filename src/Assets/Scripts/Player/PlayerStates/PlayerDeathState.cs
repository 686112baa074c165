/*
 * Player death state: on entry it reports the failure to LevelManager, plays the death animation
 * and sound, flashes red and shakes the camera. Its update, exit and collision handlers do
 * nothing, so the player stays inert until other code changes state.
 */
using UnityEngine;

//Purpose: Behavior of Player in Death state
namespace LanreVio.State
{
    public class PlayerDeathState : State<Player>
    {
        #region Constructor
        public PlayerDeathState(Player owner) : base(owner)
        {

        }
        #endregion

        #region State Behavior Methods
        public override void EnterState()
        {
            LevelManager.Ref.FailGame();
            Owner.Animator.Play("aDeath", -1);

            Owner.AudioSource.PlayOneShot(Owner.DeathSound);

            LanreVioCamera.CameraRef.Flash(Color.red, 0.04f);
            LanreVioCamera.CameraRef.Shake(0.25f, 0.5f);
        }

        /// <summary>
        /// No input is read here, so a dead player cannot aim.
        /// </summary>
        public override void UpdateState()
        {
        }

        public override void ExitState()
        {

        }
        #endregion

        #region State Collision Checks
        public override void OnCollisionEnter2D(Collision2D collision)
        {

        }

        public override void OnTriggerEnter2D(Collider2D collision)
        {

        }

        public override void OnTriggerStay2D(Collider2D collision)
        {
            
        }

        public override void OnCollisionStay2D(Collision2D collision)
        {
            
        }

        #endregion
    }
}
