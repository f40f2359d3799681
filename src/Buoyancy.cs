/*
 * Each physics step while the origin is below y = 0, the rigidbody gets an upward acceleration of
 * gravity times buoyancy; 1 cancels gravity.
 */
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
    public float buoyancy;
    Rigidbody rb;
    void Start()
    {
        rb = transform.GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if(transform.position.y < 0)
        {
            rb.AddForce(-Physics.gravity * buoyancy, ForceMode.Acceleration);
        }
    }
}
