using UnityEngine;

public class MineLength : MonoBehaviour
{
    ConfigurableJoint joint;
    // Start is called before the first frame update
    void Start()
    {
        joint = gameObject.GetComponent<ConfigurableJoint>();
        var tmplimit = new SoftJointLimit();

        // The tether is the depth less up to half of it, clamped to 2..150. At y = -100 that gives
        // 50..100.
        tmplimit.limit = Mathf.Clamp(-transform.position.y - Random.Range(0, -transform.position.y / 2), 2, 150);
        joint.linearLimit = tmplimit;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
