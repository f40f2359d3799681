using UnityEngine;

/// <summary>
/// Destroys itself, or its parent when killParent is set, after timeToDeath seconds of destruct
/// being true.
/// </summary>
public class SelfDestruct : MonoBehaviour
{
    public bool destruct = true;
    public float timeToDeath = 5;
    public bool killParent;
    float deathstamp;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (destruct)
        {
            // Time only builds up while destruct is true.
            deathstamp = deathstamp + Time.deltaTime;
            if (deathstamp >= timeToDeath)
            {
                if (killParent)
                    Destroy(transform.parent.gameObject);

                else
                    Destroy(gameObject);
            }
        }
    }
}
