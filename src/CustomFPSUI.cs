using UnityEngine;

/// <summary>
/// Shows the mean of the per-frame rates, refreshed every updateInterval seconds.
/// </summary>
public class CustomFPSUI : MonoBehaviour
{
    public UnityEngine.UI.Text FPSText;
    float updateInterval = 0.5F;

    float accum = 0; // FPS accumulated over the interval
    float frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval

    // Start is called before the first frame update
    void Start()
    {
        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's own rate, scaled by timeScale: deltaTime 0.02 at timeScale 1 adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            FPSText.text = "FPS - " + (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
