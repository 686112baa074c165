/*
 * Tests the main menu, the options, the music manager and the camera by driving the game through
 * GameTest's text commands. It reads UI components found by name and the PlayerPrefs keys the game
 * writes. xUnit builds a new test object for each test, so each test starts a fresh game with
 * preferences cleared. A value set with PlayerPrefs before a "scene 0" reload is what the menu
 * reads on that load. Timed transitions are checked by waiting in steps and reading the active
 * build index between them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using LanreVio.Example;
using LanreVio.Options;

namespace LanreVio.Tests
{
    /// <summary>
    /// The main menu, the options, the music and the camera.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>Job 6: level 2 stays locked until an award is earned; worlds scroll; play goes through the transition.</summary>
        [Fact]
        public void MainMenuLocksSelectsAndPlays()
        {
            Run("click Play");
            // With no awards saved, level 2's button is locked and its lock image shows.
            Assert.False(Find<Button>("Level 2").interactable);
            Assert.True(Find<Image>("Level 2 Lock").enabled);
            Assert.Equal("Req\n1\n", Find<Text>("Level 2 Text").text);

            Run("click Next World");
            Assert.Equal(1f, Find<ScrollRect>("Worlds").horizontalNormalizedPosition);
            Assert.False(Find<Button>("Next World").interactable);
            Run("click Previous World");
            Assert.Equal(0f, Find<ScrollRect>("Worlds").horizontalNormalizedPosition);
            Assert.True(Find<Button>("Next World").interactable);

            // The reload of scene 0 makes the menu read the new total of one award, which unlocks
            // level 2.
            PlayerPrefs.SetInt("TotalAwards", 1);
            Run("scene 0", "click Play");
            Assert.True(Find<Button>("Level 2").interactable);
            Assert.Equal("1", Find<Text>("Award Counter").text);

            Run("click Level 2");
            Assert.Equal("Level 2", Find<Text>("Level Title").text);
            // After 0.4 s the transition is still running in scene 0; only after 0.2 s more has
            // level 2's scene, build index 2, been loaded.
            Run("click Play Level", "wait 0.4");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Run("wait 0.2");
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

            Run("scene 0", "key escape");
            Assert.True(Game.Quit);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(5)]
        [InlineData(6)]
        [InlineData(7)]
        public void LevelButtonShowsEachAwardPattern(int awards)
        {
            PlayerPrefs.SetInt("Awards_1", awards);
            Run("scene 0", "click Play");
            // Bits 4, 2 and 1 stand for the time, kill and overall awards, as the asserts below
            // show. The sprite name ends in how many are set: awards 5 is 4 and 1, so "sAwards2".
            int count = new[] { 4, 2, 1 }.Count(bit => (awards & bit) != 0);
            Assert.Equal("sAwards" + count, Find<Image>("Level 1 Awards").sprite.name);

            Run("click Level 1");
            Assert.Equal((awards & 4) != 0 ? "sAwardFull" : "sAwardEmpty", Find<Image>("Time Award").sprite.name);
            Assert.Equal((awards & 2) != 0 ? "sAwardFull" : "sAwardEmpty", Find<Image>("Kill Award").sprite.name);
            Assert.Equal((awards & 1) != 0 ? "sAwardFull" : "sAwardEmpty", Find<Image>("Overall Award").sprite.name);
        }

        [Fact]
        public void InfoViewFormatsTimesAndScores()
        {
            // 83456 ms is 60000 + 23456 ms and shows as "1:23.456". The kill score is padded to
            // eight digits. The overall score was never set, so it reads zero.
            PlayerPrefs.SetInt("BestTime_1", 83456);
            PlayerPrefs.SetInt("BestKillScore_1", 1234);
            Run("click Play", "click Level 1");
            Assert.Equal("1:23.456", Find<Text>("Time").text);
            Assert.Equal("0:01.000", Find<Text>("Time Par").text);
            Assert.Equal("00001234", Find<Text>("Kill Score").text);
            Assert.Equal("00000000", Find<Text>("Overall Score").text);
        }

        /// <summary>Job 8: the options show their defaults and each control changes what it names.</summary>
        [Fact]
        public void OptionsChangeSoundMusicShakeAndControls()
        {
            Run("click Options");
            Assert.True(Find<Toggle>("Sound").isOn);
            Assert.True(Find<Toggle>("Music").isOn);
            Assert.Equal(1f, Find<Slider>("Screen Shake").value);
            Assert.Equal(1f, Find<Slider>("Freeze Frame").value);
            Assert.Equal((int)Controls.Flick, Find<Dropdown>("Controls").value);

            Run("set Sound false", "set Music false", "set Screen Shake 0", "set Freeze Frame 0");
            // Turning sound off disables the camera's audio listener, and turning music off stops
            // the music source.
            Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
            Assert.False(MusicManager.Ref.GetComponent<AudioSource>().isPlaying);

            // No shake and no freeze: the camera stays on the line of an upward dash and kill, and time hardly stops.
            Run("scene 1", "press 540 960", "move 540 700", "release");
            // Counts the frames with time stopped over the dash and kill. With freeze frame at 0,
            // at most one frame may be frozen, and with shake at 0 the camera's x never leaves 0.
            int frozen = 0;
            for (int frame = 0; frame < 30; frame++)
            {
                Game.Frames(1);
                Assert.Equal(0f, Camera.main.transform.position.x);
                frozen += Time.timeScale == 0f ? 1 : 0;
            }
            Assert.InRange(frozen, 0, 1);
            Assert.False(Camera.main.GetComponent<AudioListener>().enabled);

            // The dropdown's value is the Controls value as an int, as the default check shows, so
            // 2 selects Tap.
            Run("scene 1", "click Pause Button", "click Options", "set Controls 2");
            Assert.Equal(Controls.Tap, Player.GetControls);
        }

        [Fact]
        public void OptionsClampTheirScales()
        {
            Run("click Options");
            LanreVioOptions options = Find<LanreVioOptions>("Options View");
            // The setters clamp to 0 through 1 before saving: 5 is stored as 1 and -1 as 0.
            options.ScreenShake = 5f;
            options.FreezeFrame = -1f;
            Assert.Equal(1f, PlayerPrefs.GetFloat("ScreenShake"));
            Assert.Equal(0f, PlayerPrefs.GetFloat("FreezeFrame"));
        }

        /// <summary>Job 9: one music manager is kept over loads and plays each scene's music; muted, it stays silent.</summary>
        [Fact]
        public void MusicFollowsTheScenes()
        {
            MusicManager music = MusicManager.Ref;
            AudioSource source = music.GetComponent<AudioSource>();
            Assert.Equal("mMainMenu", source.clip.name);
            Assert.True(source.isPlaying);
            // Reloading the same scene must leave only one playing audio source.
            SceneManager.LoadScene(0);
            Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
            Assert.Equal("mMainMenu", source.clip.name);

            Run("scene 1");
            Assert.Same(music, MusicManager.Ref);
            Assert.Single(Object.FindObjectsOfType<MusicManager>());
            Assert.Equal("mLevel", source.clip.name);
            Run("scene 0");
            Assert.Equal("mMainMenu", source.clip.name);

            // Game.Start runs again without clearing preferences, so the saved Music value of 0
            // holds and the music stays silent.
            PlayerPrefs.SetInt("Music", 0);
            Game.Start();
            Assert.False(MusicManager.Ref.GetComponent<AudioSource>().isPlaying);
        }

        /// <summary>Job 10: the camera looks ahead of the aim, follows the player and sizes itself by orientation.</summary>
        [Fact]
        public void CameraFollowsLooksAheadAndSizes()
        {
            // A held pull 260 px downward aims up, and the camera leads 2/3 of a unit ahead of the
            // aim.
            Run("scene 1", "press 540 960", "move 540 700", "wait 1");
            Assert.Equal(0f, Camera.main.transform.position.x, 2);
            Assert.Equal(2f / 3f, Camera.main.transform.position.y, 1);

            Run("move 540 960", "release", "wait 0.1");
            // A pull to the right dashes left, so the camera settles 2 units left. In portrait the
            // size is 5 × 1920 / 1080 ≈ 8.889, and in landscape it returns to 5.
            Flick(260, 0);
            Run("wait 1");
            Assert.Equal(-2f, Camera.main.transform.position.x, 1);
            Assert.Equal(0f, Camera.main.transform.position.y, 1);
            Assert.Equal(5f * 1920f / 1080f, Camera.main.orthographicSize, 3);

            Screen.width = 1920;
            Screen.height = 1080;
            Run("wait 0.02");
            Assert.Equal(5f, Camera.main.orthographicSize);
        }
    }
}
