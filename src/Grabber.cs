/*
 * Lets the player grab a rigidbody inside this trigger with Fire1, holding it through a FixedJoint
 * added to prb, and release it with another press. The trigger callbacks keep bodyInRange and
 * onLight current. Update watches for the joint disappearing or the held UXO being flagged
 * recovered, and in either case clears currentObj and turns off useLight.
 */
using UnityEngine;

public class Grabber : MonoBehaviour
{
    public Rigidbody currentObj;
    public FixedJoint currentJoint;
    public GameObject onLight;
    public GameObject useLight;
    public GameObject deliverLight;

    public Rigidbody prb; //parent rigidbody

    private Rigidbody bodyInRange; //rigidbody of obj in range

    private bool picktick;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // When a joint breaks, the engine destroys it but currentObj stays set; this check sees
        // the null joint and releases the object.
        if (currentJoint == null && currentObj != null)
        {
            currentObj = null;
            useLight.SetActive(false);
            Debug.Log("YO WE DROPPED IT");
        }
        if(currentObj != null)
        {
            UXO tmpUxo = currentObj.GetComponent<UXO>();
            if(tmpUxo != null)
            {
                if (tmpUxo.recovered)
                {
                    Destroy(currentJoint);
                    currentObj = null;
                    useLight.SetActive(false);
                    Debug.Log("YES WE RECOVERED IT");
                }
            }
        }
        else
        {
            if (Input.GetButtonDown("Fire1"))
            {
                if(bodyInRange != null)
                {
                    PickUp();
                    // picktick marks the pick-up frame, so the drop check below, which reads the
                    // same Fire1 press, does not release the object at once.
                    picktick = true;
                }
                
            }
        }
        if (Input.GetButtonDown("Fire1"))
        {
            if(currentObj != null)
            {
                if (!picktick)
                {
                    useLight.SetActive(false);
                    Destroy(currentJoint);
                    currentObj = null;
                    Debug.Log("YO WE DROPPED IT");
                }
            }
            
        }
        if (picktick)
            picktick = false;
    }

    private void OnTriggerStay(Collider other)
    {
        Rigidbody otherRb = other.transform.GetComponent<Rigidbody>();
        // Any rigidbody is a candidate, but only while nothing is held. With several inside, the
        // last one reported wins; a collider without a body leaves the candidate as it is.
        if(otherRb != null && currentObj == null)
        {
            onLight.SetActive(true);
            bodyInRange = otherRb;
        }
        else if (currentObj != null)
        {
            bodyInRange = null;
        }
    }

    void PickUp()
    {
        Debug.Log("YO WE GOT IT");
        currentJoint = prb.gameObject.AddComponent<FixedJoint>();
        currentJoint.connectedBody = bodyInRange;
        // Both scales act on inverse mass, so in the joint solve prb counts as 100 times heavier
        // and the held body as 10 times lighter; the load then follows prb rather than the
        // reverse.
        currentJoint.connectedMassScale = 10;
        currentJoint.massScale = 0.01f;
        // Loads above 300000 break the joint, which Update then treats as a drop.
        currentJoint.breakForce = 300000;
        currentJoint.breakTorque = 300000;
        useLight.SetActive(true);
        currentObj = bodyInRange;
        onLight.SetActive(false);
        bodyInRange = null;
    }

    private void OnTriggerExit(Collider other)
    {
        // Any collider leaving clears the candidate, even while others stay inside; OnTriggerStay
        // fills it again on the next physics step.
        onLight.SetActive(false);
        bodyInRange = null;
    }
}
