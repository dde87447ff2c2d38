/*
 * Runs a schedule in which entry i waits times[i] seconds and then sets the target behaviour's
 * enabled flag to enabling[i]. StartRunning can be called from Awake through runOnAwake or from
 * elsewhere. It requires both arrays to be non-empty and of equal length before Run starts.
 */
using UnityEngine;
using System.Collections;

namespace ZalmeRa
{
    public class EnableAtTime : MonoBehaviour
    {
        public bool runOnAwake;
        public Behaviour target;
        public bool[] enabling;
        public float[] times;

        private int current;


        void Awake()
        {
            if (runOnAwake)
            {
                StartRunning();
            }
        }

        public void StartRunning()
        {
            if (enabling.Length == 0)
            {
                Debug.LogError("No data set for EnableAtTime on " + gameObject.name);
                return;
            }

            if (enabling.Length != times.Length)
            {
                Debug.LogError("The number of times and enable/disable instructions do not match on " + gameObject.name);
                return;
            }

            StartCoroutine(Run());
        }


        private IEnumerator Run()
        {
            // Each wait counts from the previous step, so times {1, 2} act at 1 s and 3 s after
            // starting. Run then starts itself again for the next entry.
            yield return new WaitForSeconds(times[current]);

            target.enabled = enabling[current];

            current++;
            if (current < times.Length)
            {
                StartCoroutine(Run());
            }
        }

        void Update()
        {
        }
    }
}
