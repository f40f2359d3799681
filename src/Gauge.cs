using UnityEngine;

/// <summary>
/// An instrument: the needle turns by inputValue times factor, with a red and a green warning light.
/// </summary>
public class Gauge : MonoBehaviour
{
    public float inputValue;
    public Transform needle;
    public float factor = 1;

    public GameObject redLight;
    public GameObject greenLight;

    // Update is called once per frame
    void Update()
    {
        needle.rotation = Quaternion.Euler(0, 0, inputValue * factor);
    }

    public void RedOn()
    {
        redLight.SetActive(true);
        greenLight.SetActive(false);
    }

    public void GreenOn()
    {
        redLight.SetActive(false);
        greenLight.SetActive(true);
    }

    public void LightOff()
    {
        redLight.SetActive(false);
        greenLight.SetActive(false);
    }
}
