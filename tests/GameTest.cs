using System.Linq;
using UnityEngine;
using Xunit;
using LanreVio.Example;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanreVio.Tests
{
    /// <summary>
    /// Starts the game as the example does, with no saved preferences, and drives it with the example's commands.
    /// </summary>
    public abstract class GameTest
    {
        /// <summary>
        /// Tests share one static game and its saved preferences, so each starts from none; this is
        /// also why parallel runs are off.
        /// </summary>
        protected GameTest()
        {
            PlayerPrefs.DeleteAll();
            Game.Start();
        }

        protected static Player Player => Player.PlayerRef;

        protected static void Run(params string[] commands)
        {
            // A non-null result from Game.Run fails the test at the command that produced it.
            foreach (string command in commands)
                Assert.Null(Game.Run(command));
        }

        /// <summary>Presses at the screen's centre, pulls by (dx, dy) pixels, lets go and waits for the dash.</summary>
        protected static void Flick(int dx, int dy)
        {
            // 540, 960 is the centre of the 1080 by 1920 screen; 0.4 seconds is enough for any
            // dash in these levels to end.
            Run("press 540 960", "move " + (540 + dx) + " " + (960 + dy), "release", "wait 0.4");
        }

        protected static T Find<T>(string name) where T : Component
        {
            // Only active components are found; a missing name gives null.
            return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
        }

        protected static GameObject Active(string name)
        {
            return GameObject.Find(name);
        }

        protected static string State<T>(State.State<T> state)
        {
            return state.GetType().Name;
        }

        protected static void AssertAt(float x, float y, Component component)
        {
            Assert.Equal(x, component.transform.position.x, 2);
            Assert.Equal(y, component.transform.position.y, 2);
        }
    }
}
