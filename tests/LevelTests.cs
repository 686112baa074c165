using UnityEngine;
using LanreVio.Example;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LanreVio.Tests
{
    /// <summary>
    /// The level's end: LevelManager's records and awards, the pause menu's scores view and its buttons.
    /// </summary>
    public class LevelTests : GameTest
    {
        /// <summary>Job 5: winning level 1 saves its time, kill and overall score and all three awards.</summary>
        [Fact]
        public void WinningSavesTheRecordsAndAwards()
        {
            Run("scene 1");
            Flick(0, -260);

            // Times are in milliseconds, so a winning run here takes at most one second.
            int time = PlayerPrefs.GetInt("BestTime_1");
            Assert.InRange(time, 1, 1000);
            Assert.Equal(1000, PlayerPrefs.GetInt("BestKillScore_1"));
            // Overall score is kill score plus 60000 minus the time. With a time of 400: 1000 +
            // 60000 - 400 = 60600.
            Assert.Equal(1000 + 60000 - time, PlayerPrefs.GetInt("BestOverallScore_1"));
            // Award bits: 4 for time, 2 for kill, 1 for overall; 7 is all three.
            Assert.Equal(7, PlayerPrefs.GetInt("Awards_1"));
            Assert.Equal(3, PlayerPrefs.GetInt("TotalAwards"));
            Assert.NotNull(Active("Complete View"));
            Assert.Equal("3", Find<Text>("Total Awards").text);
            Assert.Equal("sAwardFull", Find<Image>("Overall Award").sprite.name);
        }

        private static void AssertIcons(string time, string kill, string overall)
        {
            Assert.Equal(time, Find<Image>("Time Award").sprite.name);
            Assert.Equal(kill, Find<Image>("Kill Award").sprite.name);
            Assert.Equal(overall, Find<Image>("Overall Award").sprite.name);
        }

        [Fact]
        public void RecordsKeepTheBestAndAwardsAreNeverLost()
        {
            // A miss, then the kill: time and kill pars met, overall missed.
            Run("scene 1");
            Flick(-213, -149);
            Flick(231, -120);
            int time = PlayerPrefs.GetInt("BestTime_1");
            // 6 is the time and kill bits without overall.
            Assert.Equal(6, PlayerPrefs.GetInt("Awards_1"));
            Assert.Equal(2, PlayerPrefs.GetInt("TotalAwards"));
            AssertIcons("sAwardFull", "sAwardFull", "sAwardEmpty");

            // The straight kill: faster, and only the new award counts.
            Run("click Restart");
            Flick(0, -260);
            int bestTime = PlayerPrefs.GetInt("BestTime_1"), bestOverall = PlayerPrefs.GetInt("BestOverallScore_1");
            Assert.True(bestTime < time);
            Assert.Equal(7, PlayerPrefs.GetInt("Awards_1"));
            Assert.Equal(3, PlayerPrefs.GetInt("TotalAwards"));

            // Two misses, then the kill at half the reward: nothing gets worse.
            Run("click Restart");
            // Pulling down dashes away from the guard: two misses before the kill.
            Flick(0, 260);
            Flick(0, -260);
            Flick(0, -260);
            Assert.Equal(bestTime, PlayerPrefs.GetInt("BestTime_1"));
            Assert.Equal(1000, PlayerPrefs.GetInt("BestKillScore_1"));
            Assert.Equal(bestOverall, PlayerPrefs.GetInt("BestOverallScore_1"));
            Assert.Equal(7, PlayerPrefs.GetInt("Awards_1"));
            // The total counts only newly earned bits, so a replay of held awards adds nothing.
            Assert.Equal(3, PlayerPrefs.GetInt("TotalAwards"));
            AssertIcons("sAwardFull", "sAwardFull", "sAwardFull");
        }

        /// <summary>Job 7: the complete view's next level goes through the transition; restart and main menu reload.</summary>
        [Fact]
        public void EndViewsLeadOn()
        {
            Run("scene 1");
            Flick(0, -260);
            // The next level loads only after the transition: still scene 1 at 0.3 seconds, scene
            // 2 by 0.6.
            Run("click Next Level", "wait 0.3");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Run("wait 0.3");
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

            // Dies on the laser so the fail view's restart can be used.
            Flick(260, 0);
            Run("click Restart");
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            Assert.Same(Player.Ready, Player.StateMachine.CurrentState);
            AssertAt(0f, 0f, Player);

            Run("click Pause Button", "click Main Menu");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        /// <summary>Job 7: pausing stops the player, enemies, camera and the level's time and quiets the music; resuming undoes it.</summary>
        [Fact]
        public void PauseHoldsEverythingUntilResume()
        {
            Run("scene 1");
            Flick(-213, -149);
            Enemy guard = Find<Enemy>("Guard");
            AudioSource music = MusicManager.Ref.GetComponent<AudioSource>();
            Run("click Pause Button");
            // Positions are taken after pausing, so any movement after this would be the pause
            // failing.
            Vector3 camera = Camera.main.transform.position, player = Player.transform.position;
            Assert.NotNull(Active("Menu View"));
            Assert.False(guard.Animator.enabled);
            // Pausing halves the music volume, 0.6 to 0.3.
            Assert.Equal(0.3f, music.volume);

            // A full pull while paused must neither dash nor move the camera.
            Run("press 540 960", "move 693 749", "release", "wait 2");
            Assert.Equal(camera, Camera.main.transform.position);
            Assert.Equal(player, Player.transform.position);

            Run("click Resume");
            Assert.True(guard.Animator.enabled);
            Assert.Equal(0.6f, music.volume);

            // The two seconds paused are not in the level's time.
            Flick(231, -120);
            // Two paused seconds alone would be 2000 ms, past this range.
            Assert.InRange(PlayerPrefs.GetInt("BestTime_1"), 1, 1000);
        }

        [Fact]
        public void EscapePausesThenQuits()
        {
            // The first escape in a level pauses; only the second, from the pause menu, quits.
            Run("scene 1", "key escape");
            Assert.NotNull(Active("Menu View"));
            Assert.False(Game.Quit);
            Run("key escape");
            Assert.True(Game.Quit);
        }
    }
}
