using UnityEngine;

namespace LanreVio
{
    /// <summary>
    /// Object that a dash breaks on its way through.
    /// </summary>
    public abstract class Breakable : MonoBehaviour
    {
        /// <summary>
        /// Start is called on the frame when a script is enabled just before
        /// any of the Update methods is called the first time.
        /// </summary>
        protected virtual void Start()
        {
        }

        /// <summary>
        /// Breaks the object.
        /// </summary>
        public abstract void Break();
    }
}
