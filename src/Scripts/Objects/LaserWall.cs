/*
 * On collision with the player singleton, switches the player to death, plays the laser death
 * animation and fails the level.
 */
using UnityEngine;

namespace LanreVio
{
    public class LaserWall : MonoBehaviour
    {
        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.collider.GetComponent<Player>() == Player.PlayerRef)
            {
                Player.PlayerRef.StateMachine.ChangeState(Player.PlayerRef.Death);
                Player.PlayerRef.Animator.Play("aLaserDeath");
                LevelManager.Ref.FailGame();
            }
        }
    }

}
