/*
 * Collects UXO entering this trigger. Each unrecovered one with a rigidbody is flagged recovered,
 * parented to recoverPoint, made kinematic and added to the list, and the newest is drawn slowly
 * toward recoverPoint. After End, Update drops the listed objects one every two seconds at
 * endSpot, visible and with physics back on, and adds each one's points to GameManager.points.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recovery : MonoBehaviour
{
    public UXO currentObj;
    public Transform recoverPoint;

    public List<UXO> recoveredUXO = new();

    public float dropstamp;
    /// <summary>
    /// Index of the next listed UXO to drop during the ending.
    /// </summary>
    int enditer = 0;
    bool ending;

    public Transform endSpot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (ending)
        {
            if(Time.time > dropstamp)
            {
                if(enditer < recoveredUXO.Count)
                {
                    // Points are counted as each object drops, not when it is collected.
                    GameManager.points += recoveredUXO[enditer].points;
                    ConfigurableJoint tmp = recoveredUXO[enditer].gameObject.GetComponent<ConfigurableJoint>();
                    if(tmp != null)
                        Destroy(tmp); //Destroy joint if it exists
                    recoveredUXO[enditer].gameObject.SetActive(true); //set active

                    recoveredUXO[enditer].transform.position = endSpot.position; //set position to end ship

                    recoveredUXO[enditer].transform.GetComponent<Rigidbody>().isKinematic = false; //activate the rb
                    // Two-second gap between drops.
                    dropstamp = Time.time + 2;
                    enditer++;
                }
            }
        }
        else
        {
            if (currentObj != null && currentObj.isActiveAndEnabled)
            {
                // Moves 0.1 × deltaTime of the remaining gap per frame, about 0.17% at 60 fps, so
                // the approach is slow and slows further as it nears.
                currentObj.transform.position = Vector3.Lerp(currentObj.transform.position, recoverPoint.position, Time.deltaTime * 0.1f);
            }
        }
        
    }

    private void OnTriggerStay(Collider other)
    {
        UXO tmpUxo = other.transform.GetComponent<UXO>();
        if(tmpUxo != null)
        {
            // The flag stops a UXO that stays in the trigger from being added again on every
            // physics step.
            if (tmpUxo.recovered == false)
            {
                Rigidbody otherRb = other.transform.GetComponent<Rigidbody>();
                if (otherRb != null)
                {
                    if (currentObj != null)
                    {
                        // Only the newest UXO stays visible; the one it replaces is hidden and
                        // parked at recoverPoint.
                        currentObj.gameObject.SetActive(false);
                        currentObj.transform.position = recoverPoint.position;
                    }
                    currentObj = tmpUxo;
                    // Grabber watches this flag to let go of a held UXO.
                    currentObj.recovered = true;
                    currentObj.transform.SetParent(recoverPoint);

                    recoveredUXO.Add(tmpUxo);

                    otherRb.isKinematic = true;
                }
            }
            
        }
    }

    public void End()
    {
        // Moving recoverPoint also carries any UXO parented to it to endSpot.
        recoverPoint.position = endSpot.position;
        ending = true;
    }
}
