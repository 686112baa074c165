/*
 * Plays out an enemy's death in a single step on entry. It drops the enemy from the player's
 * alerted list, plays the death sound, flashes, freezes and shakes the camera, and awards the
 * enemy's score. It then hides the sprite and two particle objects, turns off its colliders and
 * shows the slice and gib objects. Update and exit do nothing, so nothing more happens while the
 * enemy stays in this state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanreVio.State
{
    public class EnemyDeathState : State<Enemy>
    {
        public EnemyDeathState(Enemy owner) : base(owner)
        {
        }

        public override void EnterState()
        {
            // The membership check means a killed enemy that was never alerted passes through
            // without touching the list.
            if (Player.PlayerRef.AlertedEnemies.Contains(Owner))
            {
                Player.PlayerRef.AlertedEnemies.Remove(Owner);
            }

            Owner.AudioSource.PlayOneShot(Owner.DeathSound);

            // The path is searched under the enemy's own transform, and a missing child makes Find
            // return null and throw here.
            Owner.transform.Find("sEnemy/Dust Particle Object").gameObject.SetActive(false);

            LanreVioCamera.CameraRef.Flash(Color.white, 0.04f);
            LanreVioCamera.CameraRef.Freeze(0.15f);
            LanreVioCamera.CameraRef.Shake(0.25f, 0.2f);

            LevelManager.Ref.AddScore(Owner.BaseScoreReward);
            Owner.Sprite.enabled = false;
            Owner.transform.Find("sEnemy/Spark Particle Object").gameObject.SetActive(false);

            // Only colliders on the enemy object itself are disabled, not those on children, so it
            // stops taking part in collisions and triggers.
            foreach(Collider2D component in Owner.GetComponents<Collider2D>())
            {
                component.enabled = false;
            }

            Owner.SliceFXObj.SetActive(true);
            Owner.GibsGameObject.SetActive(true);
        }

        public override void UpdateState()
        {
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
