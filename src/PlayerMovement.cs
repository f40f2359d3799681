/*
 * Drives the player submarine. Update feeds the speed, boost, climb, depth and heading gauges on
 * the UIHolder found under a named object, sets underwater from the sign of y, and fires sonar.
 * FixedUpdate applies thrust, boost and mouse torque underwater, or offers a respawn after a spell
 * above water. In both cases it then removes roll and limits pitch. Setting canMove false makes
 * the body kinematic and frees the cursor. Sonar marks nearby UXO and Recovery objects with ping
 * prefabs that appear after a delay based on their distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    Rigidbody rb;

    public float speed = 1;
    public float rotSpeed = 1;

    public float selfRightingTorque = 1;
    public float boostPower = 10;
    public float boostFuel = 5;
    public float boostFuelMax = 5;

    public AudioSource engineSource;
    public AudioSource boostSource;
    public ParticleSystem boostParticle;

    public float sonarCoolDown = 5;
    float sonarStamp;
    private Transform sonarCanvas;
    AudioSource audioSource;
    public Image sonarIcon;
    public GameObject pingPrefab;
    public GameObject pingHomePrefab;
    public ParticleSystem pingParticle;
    public AudioClip pingSound;


    float waterTime = 5;
    float waterStamp;

    public Transform respawnPoint;
    public GameObject respawnText;

    public bool underwater = true;

    UIHolder ui;

    public Transform target;

    public bool canMove = true;

    public bool invertVertical;

    // Start is called before the first frame update
    void Start()
    {
        rb = transform.GetComponent<Rigidbody>();
        audioSource = transform.GetComponent<AudioSource>();
        // Start throws if no object carries exactly this name.
        ui = GameObject.Find("GAME MANAGING STUFF").GetComponent<UIHolder>();
    }

    // Update is called once per frame
    void Update()
    {
        // The magnitude is scaled by 0.5144444, so 10 units per second reads 5.14; the red limit
        // below of 9.5 is reached at about 18.5 units per second.
        ui.GaugeSpeed.inputValue = (rb.linearVelocity.magnitude) * 0.5144444f;
        ui.GaugeBoost.inputValue = boostFuel / boostFuelMax; //boost fuel
        ui.GaugeClimb.inputValue = rb.linearVelocity.y; //climb speed
        ui.GaugeDepth.inputValue = transform.position.y; //depth

        if(target != null)
        {
            //heading
            Vector2 playerVector = new Vector2(transform.forward.x, transform.forward.z);
            Vector3 vectorToTarget = target.position - transform.position;
            Vector2 waypointVector = new Vector2(vectorToTarget.x, vectorToTarget.z);

            // Heading error in the x–z plane, from -180 to 180: a target 90° to the right reads
            // -90, and one to the left reads +90.
            ui.GaugeCompass.inputValue = Vector2.SignedAngle(playerVector, waypointVector);
        }
        else
        {
            // With no target, the needle rests at 180.
            ui.GaugeCompass.inputValue = 180;
        }

        if ((rb.linearVelocity.magnitude) * 0.5144444f >= 9.5f)
        {
            //to fast
            ui.GaugeSpeed.RedOn();
        }
        else
        {
            ui.GaugeSpeed.LightOff();
        }
        // Climb turns red beyond ±17.5 in raw vertical velocity, without the speed scaling.
        if (rb.linearVelocity.y >= 17.5f || rb.linearVelocity.y <= -17.5)
        {
            //to fast up or down
            ui.GaugeClimb.RedOn();
        }
        else
        {
            ui.GaugeClimb.LightOff();
        }
        // Depth bands: at or below -475 is red, at or above -5 is green, and anything between is
        // unlit.
        if (transform.position.y <= -475)
        {
            //too deep
            ui.GaugeDepth.RedOn();
        }
        else if (transform.position.y >= -5)
        {
            //near the surface
            ui.GaugeDepth.GreenOn();
        }
        else
        {
            //depth is good
            ui.GaugeDepth.LightOff();
        }


        // The surface is y = 0, the same line Buoyancy and UXO use. Above it gravity comes on, so
        // the sub falls back.
        if (transform.position.y > 0)
        {
            underwater = false;
        }
        else
        {
            underwater = true;
        }

        if (underwater)
        {
            rb.useGravity = false;
        }
        else
        {
            rb.useGravity = true;
        }

        // Sonar moves sonarStamp forward, so presses during the cooldown are ignored.
        if (Input.GetButtonDown("Fire2") && Time.time > sonarStamp)
        {
            Sonar();
        }
    }

    void FixedUpdate()
    {
        if (canMove)
        {
            // Set every step, so turning canMove back on resumes physics.
            rb.isKinematic = false;
            if (underwater)
            {
                rb.linearDamping = 0.8f;
                rb.angularDamping = 1.5f;
                Vector3 netForce = new Vector3();
                // Each axis adds acceleration along the sub's own axes, so they sum: full Vertical
                // and Horizontal together give speed × √2.
                netForce += transform.forward * Input.GetAxis("Vertical") * speed;
                netForce += transform.up * Input.GetAxis("Vertical2") * speed;
                netForce += transform.right * Input.GetAxis("Horizontal") * speed;

                rb.AddForce(netForce, ForceMode.Acceleration);

                // Engine volume reaches full at 10 units per second, while pitch keeps rising to
                // its 1.8 cap at 18.
                engineSource.volume = Mathf.Clamp(rb.linearVelocity.magnitude / 10, 0, 1);
                engineSource.pitch = Mathf.Clamp(rb.linearVelocity.magnitude / 10, 0, 1.8f);

                if (Input.GetButton("Fire3"))
                {
                    if (boostFuel > 0)
                    {
                        boostSource.volume = Mathf.Clamp(rb.linearVelocity.magnitude / 10, 0, 1);
                        boostSource.pitch = Mathf.Clamp(rb.linearVelocity.magnitude / 10, 0, 1.5f);
                        boostParticle.Play();
                        rb.AddForce(transform.forward * boostPower, ForceMode.Acceleration);
                        // Fuel drains one unit per second while Fire3 is held and refills one per
                        // second when released, so the default 5 lasts five seconds. Inside
                        // FixedUpdate, deltaTime is the fixed step.
                        boostFuel = boostFuel - 1 * Time.deltaTime;
                        ui.GaugeBoost.GreenOn();
                    }
                    else
                    {
                        boostParticle.Stop();
                        boostSource.volume = 0;
                        // Holding boost with an empty tank turns the gauge red.
                        ui.GaugeBoost.RedOn();
                    }
                }
                else
                {
                    if (boostFuel < boostFuelMax)
                    {
                        boostParticle.Stop();
                        boostFuel = boostFuel + 1 * Time.deltaTime;
                        boostSource.volume = 0;
                        ui.GaugeBoost.LightOff();
                    }
                    else
                    {
                        boostParticle.Stop();
                        boostSource.volume = 0;
                        ui.GaugeBoost.LightOff();
                    }
                }
                Vector3 netTorque = new Vector3(0, 0, 0);
                if(invertVertical)
                {
                    // Mouse input is clamped to ±1, scaled by rotSpeed and deltaTime, and applied
                    // as pitch about the local x axis; invertVertical flips its sign.
                    netTorque = new Vector3(Mathf.Clamp(Input.GetAxis("Mouse Y") * -1, -1, 1) * rotSpeed * Time.deltaTime, 0, 0);
                }
                else
                {
                    netTorque = new Vector3(Mathf.Clamp(Input.GetAxis("Mouse Y"), -1, 1) * rotSpeed * Time.deltaTime, 0, 0);
                }
                rb.AddRelativeTorque(netTorque, ForceMode.Acceleration);

                // Yaw is world torque about global up, so turning stays level whatever the pitch.
                netTorque = new Vector3(0, Mathf.Clamp(Input.GetAxis("Mouse X"), -1, 1) * rotSpeed * Time.deltaTime, 0);
                rb.AddTorque(netTorque, ForceMode.Acceleration);

                // Kept waterTime ahead while submerged, so above water it marks the moment the sub
                // has been out for five seconds.
                waterStamp = Time.time + waterTime;

                respawnText.SetActive(false);
            }
            else
            {
                boostSource.volume = 0;
                engineSource.volume = 0;
                // In air, damping drops to almost none, so the sub falls and tumbles freely.
                rb.linearDamping = 0f;
                rb.angularDamping = 0.05f;

                // Stranded out of the water for waterTime seconds: R puts the sub back.
                if (Time.time > waterStamp)
                {
                    respawnText.SetActive(true);
                    if (Input.GetKey(KeyCode.R))
                    {
                        transform.position = respawnPoint.position;
                        rb.linearVelocity = Vector3.zero;
                    }
                }
            }


            //reset horizontal tilt and tilt limiter
            Quaternion tmpRot = transform.rotation;
            // Roll is set to zero outright each step, with no torque.
            tmpRot.eulerAngles = new Vector3(tmpRot.eulerAngles.x, tmpRot.eulerAngles.y, 0);
            transform.rotation = tmpRot;

            Quaternion clampedRotation = transform.rotation;

            // Euler x comes back in 0..360, so this holds pitch within ±30 degrees: 40 becomes 30,
            // and 300 (that is -60) becomes 330.
            if (clampedRotation.eulerAngles.x > 30 && clampedRotation.eulerAngles.x < 180)
                clampedRotation.eulerAngles = new Vector3(30, clampedRotation.eulerAngles.y, clampedRotation.eulerAngles.z);
            else if (clampedRotation.eulerAngles.x < 330 && clampedRotation.eulerAngles.x > 180)
                clampedRotation.eulerAngles = new Vector3(330, clampedRotation.eulerAngles.y, clampedRotation.eulerAngles.z);

            transform.rotation = clampedRotation;


            // The cursor stays locked while the player can steer.
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            // Kinematic keeps forces from moving the body while movement is disabled.
            rb.isKinematic = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void ToggleInvert(bool invert)
    {
        invertVertical = invert;
    }

    void Sonar()
    {
        pingParticle.Play();
        audioSource.PlayOneShot(pingSound);
        // Searches a 200-unit radius around the sub; each UXO or Recovery hit gets a ping at its
        // position under sonarCanvas.
        Collider[] colliders = Physics.OverlapSphere(transform.position, 200);

        foreach (Collider thing in colliders)
        {
            // A collider that has a UXO is never also checked for Recovery.
            UXO otherUxo = thing.GetComponent<UXO>();
            if (otherUxo != null)
            {
                GameObject tmpObj = Instantiate(pingPrefab, otherUxo.transform.position, Quaternion.identity, sonarCanvas);
                // The marker's DelayActivation waits distance / 100 seconds, so a UXO 150 away
                // shows after 1.5 s; home markers divide by 200 and show twice as soon.
                tmpObj.GetComponent<DelayActivation>().timeToActivate = Vector3.Distance(transform.position, tmpObj.transform.position) / 100;
            }
            else
            {
                Recovery otherReco = thing.GetComponent<Recovery>();
                if (otherReco != null)
                {
                    GameObject tmpObj = Instantiate(pingHomePrefab, otherReco.transform.position, Quaternion.identity, sonarCanvas);
                    tmpObj.GetComponent<DelayActivation>().timeToActivate = Vector3.Distance(transform.position, tmpObj.transform.position) / 200;
                }
            }
        }
        // The cooldown counts from the ping, not from when the markers appear.
        sonarStamp = Time.time + sonarCoolDown;
    }
}
