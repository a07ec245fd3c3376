/*
 * Runs timed actions listed in the inspector: Awake reads each entry once and, after that entry's
 * delay, activates, deactivates or destroys its target, or reloads a scene. The waits are
 * coroutines on this component, so they stop if this object is disabled or destroyed before they
 * finish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectActivator : MonoBehaviour
    {
        public enum Action
        {
            Activate,
            Deactivate,
            Destroy,
            ReloadLevel,
            Call,
        }

        [System.Serializable]
        public class Entry
        {
            public GameObject target; 
            public Action action; 
            public float delay; 
        }

        [System.Serializable]
        public class Entries
        {
            public Entry[] entries; 
        }

        public Entries entries = new Entries();

        void Awake()
        {
            foreach (var entry in entries.entries)
            {
                switch (entry.action)
                {
                    case Action.Activate:
                        StartCoroutine(Activate(entry));
                        break;

                    case Action.Deactivate:
                        StartCoroutine(Deactivate(entry));
                        break;

                    case Action.Destroy:
                        // Destroy takes the delay itself, so this entry needs no coroutine and
                        // does not depend on this component staying alive.
                        Destroy(entry.target, entry.delay);
                        break;

                    case Action.ReloadLevel:
                        StartCoroutine(ReloadLevel(entry));
                        break;
                }
            }
        }


        IEnumerator Activate(Entry entry)
        {
            // WaitForSeconds counts scaled time, so the delay stretches while Time.timeScale is
            // lowered and does not finish while it is zero.
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(true);
        }


        IEnumerator Deactivate(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(false);
        }


        IEnumerator ReloadLevel(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            // Reloads the first scene in the loaded list, which is not necessarily the active one.
            SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
        }
    }
}
