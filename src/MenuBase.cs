using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace LanreVio.UI
{
    /// <summary>
    /// Class <c> MenuBase </c> handles shared functionality between differnet menu screens.
    /// </summary>
    public class MenuBase : MonoBehaviour
    {
        [SerializeField]
        protected GameObject currentView;
        /// <summary>
        /// Holds only one step of history and is null until the first ButtonNavigate call.
        /// </summary>
        protected GameObject prevView;

        [Header("Text Components: ")]
        [SerializeField]
        protected Text levelTitleComponent;
        [SerializeField]
        protected Text timeComponent;
        [SerializeField]
        protected Text killScoreComponent;
        [SerializeField]
        protected Text overallScoreComponent;
        [SerializeField]
        protected Text timeParComponent;
        [SerializeField]
        protected Text killScoreParComponent;
        [SerializeField]
        protected Text overallScoreParComponent;

        protected string titleToDisplay = "Level 0";
        public int TitleToDisplay
        {
            set
            {
                titleToDisplay = "Level " + value;
                levelTitleComponent.text = titleToDisplay;
            }
        }

        protected string timeToDisplay = "0:00.000";
        public int TimeToDisplay
        {
            set
            {
                // The value is in milliseconds. For example, 83456 shows as "1:23.456". The m
                // specifier shows only the minutes component, so an hour or more wraps around.
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, value);
                timeToDisplay = timeSpan.ToString(@"m\:ss\.fff");
                timeComponent.text = timeToDisplay;
            }
        }

        protected string killScoreToDisplay = "000000000";
        public int KillScoreToDisplay
        {
            set
            {
                killScoreToDisplay = ParseScore(value);
                killScoreComponent.text = killScoreToDisplay;
            }
        }

        protected string overallScoreToDisplay = "000000000";
        public int OverallScoreToDisplay
        {
            set
            {
                overallScoreToDisplay = ParseScore(value);
                overallScoreComponent.text = overallScoreToDisplay;
            }
        }

        protected string timeParToDisplay = "0:00.000";
        public int TimeParToDisplay
        {
            set
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, value);
                timeParToDisplay = timeSpan.ToString(@"m\:ss\.fff");
                timeParComponent.text = timeParToDisplay;
            }
        }

        protected string killScoreParToDisplay = "000000000";
        public int KillScoreParToDisplay
        {
            set
            {
                killScoreParToDisplay = ParseScore(value);
                killScoreParComponent.text = killScoreParToDisplay;
            }
        }

        protected string overallScoreParToDisplay = "000000000";
        public int OverallScoreParToDisplay
        {
            set
            {
                overallScoreParToDisplay = ParseScore(value);
                overallScoreParComponent.text = overallScoreParToDisplay;
            }
        }

        /// <summary>
        /// Function <c> ButtonNavigate </c> is referenced by unity UI buttons throughout the menu and handles navigation from menu to menu.
        /// </summary>
        /// <param name="targetView"></param>
        public void ButtonNavigate(GameObject targetView)
        {
            // The current view is hidden and remembered before the target is shown and becomes
            // current.
            currentView.SetActive(false);
            prevView = currentView;
            targetView.SetActive(true);
            currentView = targetView;
        }

        /// <summary>
        /// Function <c> ButtonReturn </c> is referernced my unity UI buttons throughout the menu and handles going to the last viewed menu.
        /// </summary>
        public void ButtonReturn()
        {
            // prevView is left unchanged, so a second call keeps showing the same view instead of
            // going back further.
            currentView.SetActive(false);
            prevView.SetActive(true);
            currentView = prevView;
        }

        /// <summary>
        /// Function <c> ChangeLevelAsync </c> is a coroutine that takes an index specifying a level to load and loads that scene asynchronously.
        /// </summary>
        /// <param name="levelIndex"></param>
        /// <returns></returns>
        protected IEnumerator ChangeLevelAsync(int levelIndex)
        {
            // levelIndex is a build index, and the load replaces the current scene.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(levelIndex);

            // Yields once per frame until the load completes.
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Function <c> ShowObject </c> is a simple function that will display the specified object.
        /// </summary>
        /// <param name="obj"></param>
        public void ShowObject(GameObject obj)
        {
            obj.SetActive(true);
        }

        /// <summary>
        /// Function <c> HideObject </c> is a simple function that will hide the specified object.
        /// </summary>
        /// <param name="obj"></param>
        public void HideObject(GameObject obj)
        {
            obj.SetActive(false);
        }

        /// <summary>
        /// Left-pads to 8 digits, so 4200 becomes "00004200". Zero and negative scores give
        /// "00000000", and scores longer than 8 digits come back unpadded.
        /// </summary>
        protected string ParseScore(int score)
        {
            string str;
            if (score > 0)
            {
                int length = score.ToString().Length;
                str = score.ToString();
                for (int i = 0; i < 8 - length; i++)
                {
                    str = "0" + str;
                }
            }
            else
            {
                str = "00000000";
            }

            return str;
        }

    }
}
