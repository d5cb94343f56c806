/*
 * Shows an average frame rate on a UI Text, refreshed every half second from per-frame rates
 * summed over that interval. In edit mode it also renames the object and adds a Text label if none
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYLELIX
{
    [ExecuteInEditMode]
    public class FPS : MonoBehaviour
    {
        float updateInterval = 0.5f;
        private float accum = 0f; // FPS accumulated over the interval
        private int frames = 0; // Frames drawn over the interval
        private float timeleft; // Left time for current interval
        string fpsString = string.Empty;

        [SerializeField]
        [HideInInspector]
        Text label;

        void Start()
        {
            timeleft = updateInterval;
        }

        void Update()
        {
            if (!Application.isPlaying)
            {
                gameObject.name = "FPS";
                if (label == null)
                {
                    label = Util.GetOrAddComponent<Text>(gameObject);
                }
            }

            timeleft -= Time.deltaTime;
            // Adds this frame's rate scaled by timeScale, e.g. a 0.02 s frame at scale 1 adds 50.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            if (timeleft <= 0.0)
            {
                // Averages the per-frame rates, e.g. 25 frames summing to 1250 give 50.
                float fps = accum / frames;
                fpsString = string.Format("{0:F0} FPS", fps);
                label.text = fpsString;
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
        }
    }
}
