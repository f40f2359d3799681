using UnityEngine;

/// <summary>
/// Unexploded ordnance with its own buoyancy. While armed and not recovered, a hard enough impact
/// detonates it.
/// </summary>
public class UXO : MonoBehaviour
{
    public string UXOName = "uxo";
    public float tntKg = 100; //how big / strong is the explosion
    public float buoyancy;
    public bool armed = true; //determines if the impact triggers explosions
    public float stability = 0.9f;
    public float impact = 20f; //impact strength needed to explode
    public int points = 100; //points given for recovery
    public float damage = 30; //max damage to all entities around impact
    public bool recovered;

    public GameObject exPrefab; //explosion

    Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = transform.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        if (transform.position.y < 0)
        {
            rb.AddForce(-Physics.gravity * buoyancy, ForceMode.Acceleration);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(armed && !recovered)
        {
            // At 0.02 s per step, an impulse of 1000 reaches the default threshold of 20.
            if((other.impulse.magnitude * Time.fixedDeltaTime) >= impact)
            {
                Explode();
            }
        }
    }

    public void Explode()
    {
        GameObject boom = Instantiate(exPrefab, transform.position, Quaternion.identity);
        // A 100 kg charge keeps the prefab's scale, and 200 kg doubles it.
        boom.transform.localScale = boom.transform.localScale * Mathf.Clamp(tntKg / 100, 0, 100);
        // Pitch is 100/tntKg: 1 at 100 kg, 0.5 at 200 kg, held between 0.2 and 1.5 so the random
        // offset never stops it or turns it back. With 0 kg the result is infinite and clamps to
        // 1.5.
        boom.transform.GetComponent<AudioSource>().pitch = Mathf.Clamp(1 / (tntKg / 100), 0.2f, 1.5f) + Random.Range(-0.1f, 0.1f);

        Vector3 boomPos = transform.position;
        float boomRadius = Mathf.Clamp(tntKg, 0, 300);
        // The radius is tntKg capped at 300. The force is 2000 per kg, reaching its 10,000,000 cap
        // at 5000 kg.
        float boomForce = Mathf.Clamp(tntKg * 2000, 0, 10000000);

        Collider[] colliders = Physics.OverlapSphere(boomPos, boomRadius);

        foreach (Collider thing in colliders)
        {
            Rigidbody otherRb = thing.GetComponent<Rigidbody>();
            if (otherRb != null)
            {
                Health hp = otherRb.GetComponent<Health>();
                if(hp != null)
                {
                    // Damage falls linearly from the centre to none at the radius. With 100 kg at
                    // 25 m it is 30 × 0.75 = 22.5.
                    hp.Damage((damage) * Mathf.Clamp((boomRadius - Vector3.Distance(transform.position, hp.transform.position)) / boomRadius, 0, 1));
                }

                otherRb.AddExplosionForce(boomForce, boomPos, boomRadius, 3);
            }
        }
        // The UXO is removed once every nearby body has been hit.
        Destroy(gameObject);
    }
}
