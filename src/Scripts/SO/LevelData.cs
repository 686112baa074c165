/*
 * Holds per-level settings in a ScriptableObject asset as an array of LevelInfo entries, each
 * giving the awards required and par values for time, kill score and overall score.
 */
using UnityEngine;

namespace LanreVio
{
    /// <summary>
    /// Serializable so Unity stores each entry inside the asset; the fields are private with
    /// getters only, so code reading a level cannot change it.
    /// </summary>
    [System.Serializable]
    public struct LevelInfo
    {
        [SerializeField]
        private int awardsRequired;
        [Header("Par Settings")]
        [SerializeField]
        private int parTime;
        [SerializeField]
        private int parKillScore;
        [SerializeField]
        private int parOverallScore;

        public int AwardsRequired
        {
            get
            {
                return awardsRequired;
            }
        }

        public int ParTime
        {
            get
            {
                return parTime;
            }
        }

        public int ParKillScore
        {
            get
            {
                return parKillScore;
            }
        }

        public int ParOverallScore
        {
            get
            {
                return parOverallScore;
            }
        }
    }

    [CreateAssetMenu(fileName = "Level Data Object", menuName = "Custom/Level Data", order = 1)]
    public class LevelData : ScriptableObject
    {
        /// <summary>
        /// A new asset starts with zero entries rather than a null array.
        /// </summary>
        [SerializeField]
        public LevelInfo[] levelInfos = new LevelInfo[0];
    } 
}
