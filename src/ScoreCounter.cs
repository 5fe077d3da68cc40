/*
 * Tracks the round time, shows it with the points, and each frame maps the player's factor to a
 * drunk meter and a depth-of-field aperture. StartTimer begins a round; EndTimer stops it and adds
 * a score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ScoreCounter : MonoBehaviour
{
    private float startTime;
    private bool timerRunning;
    public int points;
    private float timer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (timerRunning)
        {
            timer = Time.time - startTime;
            GameObject.Find("Timer").GetComponent<Text>().text = timer.ToString("F2");
        }

        // Factor 1 gives 0, factor 2 gives 0.5 and factor 3 gives 1.
        var drunk = GameObject.Find("Player").GetComponent<PlayerControl>().factor-1;
        if (drunk != 0) {
            drunk /= 2;
        }
        GameObject.Find("DrunkMeter").GetComponent<Slider>().value = drunk;
        GameObject.Find("Points").GetComponent<Text>().text = points.ToString();


        Camera.main.GetComponent<DepthOfField>().aperture = drunk;
    }

    public void StartTimer()
    {
        timerRunning = true;
        startTime = Time.time;
    }

    public void ResetTimer()
    {
        startTime = Time.time;
    }

    public void EndTimer()
    {
        timerRunning = false;
        if (timer < 200) {
            // Faster and soberer play scores more: 50 s at factor 2 adds 150 × (3 − 1) = 300, and
            // times of 200 s or more add nothing.
            int factor = (int)((200 - timer) * (3 - (GameObject.Find("Player").GetComponent<PlayerControl>().factor-1)));
            points += factor;
            Debug.Log("POINT FACTOR: " + (points).ToString());
        }
    }
}
