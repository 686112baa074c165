using UnityEngine;
using LanreVio.Example;
using Xunit;

namespace LanreVio.Tests
{
    /// <summary>
    /// Aiming and dashing: the player's ReadyState and DashState as level 1 and 2 join them.
    /// </summary>
    public class PlayerTests : GameTest
    {
        /// <summary>Job 1: a pull shows the aim line, the release dashes and the first wall stops the dash.</summary>
        [Fact]
        public void FlickAimsAndDashesUntilTheFirstWall()
        {
            // A pull of 260 px puts the aim end 2 units the other way.
            Run("scene 1", "press 540 960", "move 280 960");
            Assert.True(Player.AimLine.enabled);
            AssertAt(2f, 0f, Player.AimLineEnd);

            Run("release", "wait 0.05");
            Assert.Same(Player.Dash, Player.StateMachine.CurrentState);

            Run("wait 0.4");
            Assert.Same(Player.Ready, Player.StateMachine.CurrentState);
            // The wall on the right stops the dash just short of 2 units, with its normal pointing
            // left.
            Assert.InRange(Player.transform.position.x, 1.8f, 2f);
            Assert.Equal(Vector2.left, Player.HitNormal);
            Assert.Equal("aWallRight", Player.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
        }

        [Fact]
        public void PullInsideTheDeadZoneCancels()
        {
            // A 50 px pull is inside the dead zone; the 70 px pull below is outside and still
            // dashes the full 2 units.
            Run("scene 1", "press 540 960", "move 540 910");
            Assert.False(Player.AimLine.enabled);
            Run("release", "wait 0.4");
            AssertAt(0f, 0f, Player);

            Flick(0, -70);
            AssertAt(0f, 2f, Player);
        }

        /// <summary>After a wall hit the aim is held to the wall's side; up to the forgiveness angle past it, it is turned along the wall.</summary>
        [Fact]
        public void AimAfterAWallHitIsHeldToTheWallsSide()
        {
            Run("scene 1");
            Flick(-260, 0);
            float x = Player.transform.position.x;

            // Into the wall: cancelled.
            Run("press 540 960", "move 280 960");
            Assert.False(Player.AimLine.enabled);
            Run("release", "wait 0.4");
            AssertAt(x, 0f, Player);

            // 130 degrees from the wall's normal, past the forgiveness angle: cancelled.
            Flick(-167, 199);
            AssertAt(x, 0f, Player);

            // 110 degrees from the normal: turned back to 90, along the wall.
            Flick(-89, 244);
            // The turned dash still goes the full 2 units, now straight down the wall.
            AssertAt(x, -2f, Player);
        }

        [Theory]
        [InlineData(Controls.Flick, "press 540 960", "move 540 700", "release")]
        [InlineData(Controls.InverseFlick, "press 540 960", "move 540 1220", "release")]
        [InlineData(Controls.Tap, "touch 540 1400", "wait 0.1", "lift")]
        public void EachControlSchemeAimsItsOwnWay(Controls scheme, string down, string aim, string up)
        {
            // The scheme is read from the preferences when the scene loads; each scheme's input
            // ends in the same dash 2 units up.
            PlayerPrefs.SetInt("ControlScheme", (int)scheme);
            Run("scene 2", down, aim, up, "wait 0.4");
            Assert.Equal(scheme, Player.GetControls);
            AssertAt(0f, 2f, Player);
        }

        /// <summary>Job 2: the dash breaks the glass, then kills the guard behind it: score, freeze, flash and gibs.</summary>
        [Fact]
        public void DashKillsAndBreaksInPathOrder()
        {
            Run("scene 2", "press 540 960", "move 540 700", "release");
            Enemy guard = Find<Enemy>("Guard");
            Collider2D glass = Find<Glass>("Glass").GetComponent<Collider2D>();
            int frame = 0, glassFrame = 0;
            // Runs until the guard dies, capped at 30 frames.
            while (guard.StateMachine.CurrentState != guard.Death && frame < 30)
            {
                Game.Frames(1);
                frame++;
                if (glassFrame == 0 && !glass.enabled)
                    glassFrame = frame;
            }

            // The glass must turn off on an earlier frame than the guard's death, which is the
            // path order.
            Assert.InRange(glassFrame, 1, frame - 1);
            Assert.NotNull(Active("Glass Broken"));
            Assert.Null(Active("Target Guard"));
            // One kill raises the combo to 1.5.
            Assert.Equal(1.5, LevelManager.Ref.ComboMultiplier);
            // The freeze frame stops time at the kill, and 0.3 seconds later it runs again.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Camera.main.backgroundColor.r > 0.5f);
            Assert.NotEmpty(Object.FindObjectsOfType<Gib>());

            Run("wait 0.3");
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>The first miss only arms the decrement, a kill disarms it again.</summary>
        [Fact]
        public void ComboDropsOnlyAfterTheFirstMiss()
        {
            Run("scene 2");
            Flick(0, -260);
            Assert.Equal(1.5, LevelManager.Ref.ComboMultiplier);

            Flick(-260, 0);
            Assert.Equal(1.5, LevelManager.Ref.ComboMultiplier);
            Assert.True(LevelManager.Ref.DecrementCombo);

            Flick(260, 0);
            // The second miss in a row drops the combo from 1.5 to 1.0.
            Assert.Equal(1.0, LevelManager.Ref.ComboMultiplier);
            Assert.Equal("x1", Find<UnityEngine.UI.Text>("Combo Text").text);
        }
    }
}
