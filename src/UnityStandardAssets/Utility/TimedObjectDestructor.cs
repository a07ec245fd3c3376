/*
 * Destroys its own game object a set time after Awake. It can optionally unparent the children
 * first so they outlive it.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectDestructor : MonoBehaviour {

        [SerializeField] private bool m_DetachChildren;
        [SerializeField] private float m_TimeOut = 1.0f;

        private void Awake()
        {
            Invoke ("DestroyNow" , m_TimeOut);
        }


        private void DestroyNow()
        {
            if (m_DetachChildren) {
                transform.DetachChildren();
            }
            DestroyObject(gameObject);
        }
    }
}
