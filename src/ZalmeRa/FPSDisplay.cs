/*
 * Shows a frame rate counter in the top-left corner, recomputed four times per second from the
 * frames counted over the elapsed time.
 */
using UnityEngine;

namespace ZalmeRa {
    public class FPSDisplay : MonoBehaviour
    {
        int frameCount = 0;
        double elapsedTime = 0.0f;
        double framesPerSecond = 0.0f;
        double updateRate = 4.0;  // 4 updates per sec.

        void Update()
        {
            frameCount++;
            elapsedTime += Time.deltaTime;
            if (elapsedTime > 1.0 / updateRate)
            {
                framesPerSecond = frameCount / elapsedTime;
                frameCount = 0;
                // Subtracting one interval keeps the overshoot: 30 frames over 0.26 s give 115.4
                // fps and leave 0.01 s.
                elapsedTime -= 1.0 / updateRate;
            }
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
            // This is the time accumulated since the last rate update, not a per-frame time.
            double msec = elapsedTime * 1000.0f;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, framesPerSecond);
            GUI.Label(rect, text, style);
        }
    }
}
