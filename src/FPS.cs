/*
 * Measures the frame rate over windows of real time and draws the latest value in large red text;
 * Update counts frames and updates fps, and OnGUI only reads the stored value.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private double lastInterval;
    private int frames = 0;
    private float fps;
    public float updateInterval = 0.5f;

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.fontSize = 50;
        style.normal.textColor = new Color(1, 0, 0);

        GUILayout.Label(" " + fps.ToString("f2"), style);
    }



    // Update is called once per frame
    void Update()
    {
        ++frames;
        var timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Frames divided by elapsed real seconds, for example 30 frames over 0.5 s gives
            // 60.00.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
