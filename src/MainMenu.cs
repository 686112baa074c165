/*
 * Runs the title screen. On start it shows the total award count and sets the target frame rate to
 * 60. Each frame, Escape quits, and the prev and next buttons are enabled from where the world
 * ScrollRect sits. The world pages are evenly spaced across its normalized 0 to 1 range. Loading a
 * level plays the transition animation, waits its length, then loads the scene that a LevelButton
 * stored in sceneToLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace LanreVio.UI
{
    /// <summary>
    /// Class <c> MainMenu </c> handles the functionality of the title/start screen.
    /// </summary>
    public class MainMenu : MenuBase
    {
        [Header("Refernces: ")] 
        [SerializeField]
        private int worldCount;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button prevButton;
        [SerializeField]
        private ScrollRect worldViewRect;
        [SerializeField]
        private Animator transitionAnimator;
        [SerializeField]
        private Text counterText;

        /// <summary>
        /// Build index of the chosen level, set by LevelButton and 0 until one is picked.
        /// </summary>
        private int sceneToLoad;
        public int SceneToLoad { set => sceneToLoad = value;}


        private void Start()
        {
            counterText.text = "" + PlayerPrefs.GetInt("TotalAwards", 0);

            if (Application.targetFrameRate != 60)
            {
                Application.targetFrameRate = 60;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown("escape"))
            {
                Application.Quit();
            }

            // Pages are 1/(worldCount-1) apart, so worldCount must be at least 2. With 4 worlds
            // prev is disabled below about 0.233 and next above about 0.767, and the 0.1 margins
            // absorb small drags.
            if (worldViewRect.horizontalNormalizedPosition < -0.1f + 1f / (worldCount - 1))
            {
                prevButton.interactable = false;
                nextButton.interactable = true;
            }
            else if (worldViewRect.horizontalNormalizedPosition > 0.1f + (worldCount - 2f) / (worldCount - 1f))
            {
                prevButton.interactable = true;
                nextButton.interactable = false;
            }
            else
            {
                prevButton.interactable = true;
                nextButton.interactable = true;            
            }

                
        }


        public void ButtonNextWorld()
        {
           // Turns the position into a page number, adds one and rounds to snap to a page. With 4
           // worlds at 0.30 this gives 0.9 + 1 = 1.9, which rounds to 2 and sets 0.667.
           float i = (worldViewRect.horizontalNormalizedPosition / (1f/(worldCount-1))) + 1f;

            worldViewRect.horizontalNormalizedPosition = Mathf.Round(i) * (1f / (worldCount - 1));
        }

        public void ButtonPrevWorld()
        {
            
            float i = (worldViewRect.horizontalNormalizedPosition / (1f / (worldCount - 1))) - 1f;

            worldViewRect.horizontalNormalizedPosition = Mathf.Round(i) * (1f / (worldCount - 1));
        }

        public void ButtonLoadLevel()
        {
            StartCoroutine(LoadingTransition());
           

        }

        private IEnumerator LoadingTransition()
        {
            transitionAnimator.Play("aTransitionIn", -1);
            // Waits for the length of whatever clip layer 0 reports right after Play is called.
            float animationWaitTime = transitionAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.length;

            yield return new WaitForSeconds(animationWaitTime);

            StartCoroutine(ChangeLevelAsync(sceneToLoad));

        }
    }
}
