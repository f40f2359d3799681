using UnityEngine;

/// <summary>
/// Turns objectToDelay on after activate has been true for timeToActivate seconds in total.
/// </summary>
public class DelayActivation : MonoBehaviour
{
    public float timeToActivate = 5;
    public GameObject objectToDelay;
    public bool activate;
    float activatestamp;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (activate)
        {
            // The counter is never reset and pauses while activate is false. Past the limit,
            // SetActive(true) repeats every frame.
            activatestamp = activatestamp + Time.deltaTime;
            if(activatestamp >= timeToActivate)
            {
                objectToDelay.SetActive(true);
            }
        }
    }
}
