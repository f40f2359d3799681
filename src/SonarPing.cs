/*
 * A sonar marker that faces the main camera, grows with camera distance so its screen size stays
 * about the same, and shows its distance to the player in whole metres.
 */
using UnityEngine;
using UnityEngine.UI;

public class SonarPing : MonoBehaviour
{
    public Text distText;

    Transform player;
    AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = transform.GetComponent<AudioSource>();
        // Needs an object named exactly "Player".
        player = GameObject.Find("Player").transform;

        // Pitch falls linearly from 3 at the player to -3 at 450 units; at 150 units it is 1.
        audioSource.pitch = Mathf.Clamp((Vector3.Distance(transform.position, player.position) / 300) * -4 + 3, -3, 3);
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(Camera.main.transform, Vector3.up);
        transform.localScale = Vector3.one * (Vector3.Distance(transform.position, Camera.main.transform.position) / 2);
        distText.text = Mathf.Round(Vector3.Distance(transform.position, player.position)).ToString() + "m";
    }
}
