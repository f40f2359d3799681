using UnityEngine;

public class SplashSpawner : MonoBehaviour
{
    public GameObject particlePrefab;
    public float speedThreshold;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Spawns a splash for bodies crossing the trigger at speedThreshold or faster.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Rigidbody rb = other.gameObject.GetComponent<Rigidbody>();
        if (rb != null)
        {
            if (rb.linearVelocity.magnitude >= speedThreshold)
            {
                // The splash is placed on the water plane at y = 0, under the body.
                Instantiate(particlePrefab, new Vector3(rb.transform.position.x, 0, rb.transform.position.z), Quaternion.identity);
            }
                
        }
    }
}
