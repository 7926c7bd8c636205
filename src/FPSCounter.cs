using UnityEngine;
using UnityEngine.UI;

/*ATTENTION: This script should only be included in test builds.*/

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{

    Text fpsText;
    float averageFPS;

    float updateRate = 0.5f; //How often will the FPS counter update

    //These floats will hold data used for calculations
    float timeLeft = 0.5f;
    float frames;
    float accum;

    // Use this for initialization
    void Start()
    {
        fpsText = GetComponent<Text>();
        timeLeft = updateRate;
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        // Each frame adds its own rate scaled by timeScale, e.g. 0.02s at scale 1 adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeLeft <= 0)
        {
            // Mean of per-frame rates over the window, not frames divided by elapsed time.
            averageFPS = accum / frames;
            fpsText.text = averageFPS.ToString("f1");
            timeLeft = updateRate; //reset updaterate
            frames = 0; //reset frames
            accum = 0; //reset accum
        }

    }
}
