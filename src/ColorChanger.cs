using UnityEngine;

public class ColorChanger : MonoBehaviour
{

    public Color objectColor;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // PingPong over 0.8 plus 0.2 keeps blue between 0.2 and 1.0; red and green go negative,
        // which leaves them at zero effect.
        float newColor = Mathf.PingPong(Time.time, 0.8f);
        newColor += 0.2f;
        objectColor.b = newColor;
        objectColor.r = -newColor;
        objectColor.g = -newColor;
        this.GetComponent<Renderer>().material.color = objectColor;
    }
}
