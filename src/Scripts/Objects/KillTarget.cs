/*
 * Each frame finds the Enemy on the same object, and once its state machine reaches the death
 * state, hides the child "sTarget" and the assigned target object; Neutralize passes this target
 * to the level manager.
 */
using UnityEngine;

namespace LanreVio
{
    public class KillTarget : MonoBehaviour
    {
        [SerializeField]
        private GameObject targetObject;

        private Enemy enemy;

        private void Update()
        {
            if (!enemy)
                enemy = gameObject.GetComponent<Enemy>();

            if (enemy.StateMachine.CurrentState == enemy.Death)
                if (targetObject)
                {
                    transform.Find("sTarget").gameObject.SetActive(false);
                    targetObject.SetActive(false);
                }
        }

        private void OnValidate()
        {

        }

        public void Neutralize()
        {
            LevelManager.Ref.NeutralizeTarget(this);
        }
    }
}
