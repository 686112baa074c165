/*
 * Spawns a debris piece that is removed about half the time, flings the rest with a random force,
 * then drifts it down, slows it, puts it to sleep and destroys it as its two-second lifetime
 * counts down while unpaused.
 */
using UnityEngine;

namespace LanreVio
{
	public class Gib : MonoBehaviour, IPauseable 
	{
        private bool isPaused;
        private bool slow;
        private float lifeTime = 2.0f;
        private void Start()
        {
            // Destroy only takes effect at the end of the frame, so the force below is still
            // applied to pieces that are about to be removed.
            if (Random.Range(0f, 1f) <= 0.5f)
                Destroy(gameObject);
            gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(Random.insideUnitCircle * Random.Range(750f, 800f), (Vector2)transform.position + Random.insideUnitCircle);
        }

        private void FixedUpdate()
        {
            // While more than one second is left, the piece also slides down one unit per second.
            if (lifeTime > 1.0f && !isPaused)
                transform.Translate(Vector2.down * Time.deltaTime);
        }

        private void Update()
        {
            // Timeline from 2.0: drift until 1.0, then drag times 10 and angular drag times 1.5
            // once, sleep from 0.0, destroyed at -2.0, so four unpaused seconds in total.
            if (lifeTime <= -2.0f)
                Destroy(gameObject);
            else if (lifeTime <= 0.0f)
                gameObject.GetComponent<Rigidbody2D>().Sleep();
            else if (lifeTime <= 1.0f && !slow)
            {
                gameObject.GetComponent<Rigidbody2D>().angularDrag *= 1.5f;
                gameObject.GetComponent<Rigidbody2D>().drag *= 10.0f;
                slow = true;
            }

            if (!isPaused)
                lifeTime -= Time.deltaTime;
        }

        public void Pause()
        {
            isPaused = true;
            gameObject.GetComponent<Rigidbody2D>().Sleep();
        }

        public void Unpause()
        {
            isPaused = false;
            // A piece whose lifetime has run out stays asleep after unpausing.
            if (lifeTime > 0)
                gameObject.GetComponent<Rigidbody2D>().WakeUp();
        }
	}
}
