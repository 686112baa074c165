/*
 * While something stays in contact, kills a ready player with a fall animation, or plays the fall
 * animation on an enemy's "sEnemy" child when that enemy is killing and the player is already
 * dead.
 */
using UnityEngine;

namespace LanreVio
{
    public class PitFall : MonoBehaviour
    {
        private void OnCollisionStay2D(Collision2D collision)
        {
            // Only the ready state counts, so a player in any other state, such as dashing, is not
            // caught.
            if (collision.gameObject.GetComponent<Player>() == Player.PlayerRef && Player.PlayerRef.StateMachine.CurrentState == Player.PlayerRef.Ready)
            {
                Player.PlayerRef.StateMachine.ChangeState(Player.PlayerRef.Death);
                Player.PlayerRef.Animator.Play("aFall");
                LevelManager.Ref.FailGame();
            }
            else if (collision.gameObject.GetComponent<Enemy>() != null)
                if (collision.gameObject.GetComponent<Enemy>().StateMachine.CurrentState == collision.gameObject.GetComponent<Enemy>().Kill)
                    if (Player.PlayerRef.StateMachine.CurrentState == Player.PlayerRef.Death)
                        collision.gameObject.transform.FindChild("sEnemy").GetComponent<Animator>().Play("aFall");
        }
    }
}
