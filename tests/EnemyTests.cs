using UnityEngine;
using LanreVio.Example;
using Xunit;

namespace LanreVio.Tests
{
    /// <summary>
    /// Enemies, hazards and gibs in levels 1 and 2.
    /// </summary>
    public class EnemyTests : GameTest
    {
        /// <summary>Job 3: the patrol walks, sees the player in its trigger, gives the grace time, then chases and kills.</summary>
        [Fact]
        public void PatrolSpotsThePlayerThenKills()
        {
            // The guard stands idle while the patrol walks; both are checked before any input so
            // the later states come from seeing the player.
            Run("scene 2", "wait 0.2");
            Enemy patrol = Find<Enemy>("Patrol");
            Enemy guard = Find<Enemy>("Guard");
            Assert.Same(guard.Idle, guard.StateMachine.CurrentState);
            Assert.Same(patrol.Patrol, patrol.StateMachine.CurrentState);
            Assert.True(patrol.transform.position.x > -2f);

            Flick(0, -260);
            Run("press 540 960", "move 540 700", "release");
            Vector3 position = patrol.transform.position;
            // Keeps the position from the last frame still in Patrol, so the check below compares
            // against where it stood on switching. The 60-frame cap makes a patrol that never sees
            // the player fail on the Alert assertion instead of looping on.
            for (int frame = 0; frame < 60 && patrol.StateMachine.CurrentState == patrol.Patrol; frame++)
            {
                position = patrol.transform.position;
                Game.Frames(1);
            }

            // Stopped where it was when it saw the player.
            Assert.Same(patrol.Alert, patrol.StateMachine.CurrentState);
            Assert.Equal(position, patrol.transform.position);
            Run("wait 0.5");
            // Half a second into the grace time the meter is partly filled; the 0.3 to 0.9 range
            // leaves slack for frame timing.
            Assert.InRange(Find<UnityEngine.UI.Image>("Alert Meter").fillAmount, 0.3f, 0.9f);

            // 1.7 seconds in all after Alert is enough for the grace time to run out and the chase
            // to reach the player.
            Run("wait 1.2");
            Assert.Same(Player.Death, Player.StateMachine.CurrentState);
            Assert.Same(patrol.Kill, patrol.StateMachine.CurrentState);
            Assert.False(Player.HasInput);
            Assert.NotNull(Active("Fail View"));
        }

        /// <summary>
        /// The case without cover is the control: it shows the same flick alerts the guard, so Idle
        /// in the other case comes from the wall alone.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void IdleGuardNeedsLineOfSight(bool coverBetween)
        {
            Run("scene 1");
            if (coverBetween)
            {
                // A wall around the guard: its sight starts inside it.
                GameObject cover = new GameObject("Cover");
                cover.layer = LayerMask.NameToLayer("Wall");
                cover.transform.position = new Vector3(0f, 2f, 0f);
                // The box is made after the scene loads, so it exists only in this case; its Wall
                // layer is what the test relies on to block sight.
                cover.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            }

            Flick(184, -184);
            Run("wait 0.1");
            Enemy guard = Find<Enemy>("Guard");
            Assert.Equal(coverBetween ? guard.Idle : guard.Alert, guard.StateMachine.CurrentState);
        }

        /// <summary>Job 4: a laser wall kills on contact and fails the level.</summary>
        [Fact]
        public void LaserWallKillsThePlayer()
        {
            Run("scene 2");
            // Pulling right dashes left, straight into the laser wall.
            Flick(260, 0);
            Assert.Same(Player.Death, Player.StateMachine.CurrentState);
            // The clip name tells a laser death from a fall, which ends on the same Death state.
            Assert.Equal("aLaserDeath", Player.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
            Assert.Equal("Level Failed", Find<UnityEngine.UI.Text>("Failed").text);
        }

        /// <summary>Job 4: the dash crosses the pit alive, the player falls once standing on it, and so does the guard chasing onto it.</summary>
        [Fact]
        public void PitKillsAStandingPlayerAndAChasingEnemy()
        {
            Run("scene 2");
            Flick(184, -184);
            Enemy guard = Find<Enemy>("Guard");
            Assert.Same(guard.Alert, guard.StateMachine.CurrentState);

            Flick(-99, 240);
            // Only 0.12 seconds in, the player is still dashing below y -1.25, over the pit and
            // alive.
            Run("press 540 960", "move 441 1200", "release", "wait 0.12");
            Assert.Same(Player.Dash, Player.StateMachine.CurrentState);
            Assert.True(Player.transform.position.y < -1.25f);

            // Once the dash ends and the player stands on the pit, it dies.
            Run("wait 0.3");
            Assert.Same(Player.Death, Player.StateMachine.CurrentState);
            Assert.Equal("aFall", Player.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
            Assert.NotNull(Active("Fail View"));

            // The alerted guard needs up to another second to chase onto the pit.
            Run("wait 1");
            Assert.Same(guard.Kill, guard.StateMachine.CurrentState);
            Assert.Equal("aFall", guard.transform.Find("sEnemy").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
        }

        /// <summary>Job 11: gibs fly out and drift down, hold while paused, then slow down, sleep and go.</summary>
        [Fact]
        public void GibsFlyHoldWhilePausedThenSlowSleepAndGo()
        {
            Run("scene 2", "press 540 960", "move 540 700", "release", "wait 0.5");
            Gib[] gibs = Object.FindObjectsOfType<Gib>();
            Rigidbody2D body = gibs[0].GetComponent<Rigidbody2D>();
            Vector2 velocity = body.velocity, position = body.transform.position;
            Assert.NotEqual(Vector2.zero, velocity);

            // Moved by the body and drifted down by FixedUpdate.
            Game.Frames(1);
            // The body moves by its velocity, which FixedUpdate first lowers by 1. With velocity.y
            // 4 and deltaTime 0.02, y rises by 0.06. Compared to 3 decimal places.
            Assert.Equal(position.y + (velocity.y - 1f) * Time.deltaTime, body.transform.position.y, 3);

            Run("click Pause Button");
            position = body.transform.position;
            Run("wait 5");
            // While paused no gib is removed and none moves.
            Assert.Equal(gibs.Length, Object.FindObjectsOfType<Gib>().Length);
            Assert.Equal(Vector2.zero, body.velocity);
            Assert.Equal(position, (Vector2)body.transform.position);

            Run("click Resume", "wait 1");
            // After a second of play the gibs are slowed by a drag of 10.
            Assert.Equal(10f, body.drag);
            Run("wait 3");
            // Three seconds more and every gib has gone.
            Assert.Empty(Object.FindObjectsOfType<Gib>());
        }
    }
}
