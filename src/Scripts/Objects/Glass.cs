/*
 * A breakable whose Break disables its collider, swaps the intact glass for the broken glass and
 * gibs, and plays the break sound.
 */
using UnityEngine;

namespace LanreVio
{
    public class Glass : Breakable
    {
        [SerializeField]
        private GameObject glass;
        [SerializeField]
        private GameObject glassBroken;
        [SerializeField]
        private GameObject gibs;

        [SerializeField]
        private AudioClip glassBreakSound;

        protected override void Start()
        {
            base.Start();
        }

        public override void Break()
        {
            GetComponent<Collider2D>().enabled = false;
            glass.SetActive(false);
            glassBroken.SetActive(true);
            gibs.SetActive(true);

            // The player's source is stopped before the clip is swapped, so the break sound
            // restarts from its beginning even if another clip was playing.
            Player.PlayerRef.AudioSource.Stop();
            Player.PlayerRef.AudioSource.clip = glassBreakSound;
            Player.PlayerRef.AudioSource.Play();
        }
    } 
}
