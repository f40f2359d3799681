/*
 * Every frame, in edit mode as well as play mode, stretches a red LineRenderer of the given width
 * between two transforms.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Drawline : MonoBehaviour
{
    public LineRenderer LineRenderer;
    public Transform TransformOne;
    public Transform TransformTwo;
 
    public float width = 0.3f;
 
    void Update()
    {
        LineRenderer.startColor = Color.red;
        LineRenderer.endColor = Color.red;
        
        LineRenderer.startWidth = width;
        LineRenderer.endWidth = width;
 
        // Only indices 0 and 1 are written, so the renderer needs a position count of at least 2.
        LineRenderer.SetPosition(0, TransformOne.position);
        LineRenderer.SetPosition(1, TransformTwo.position);
    }
}
