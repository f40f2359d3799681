/*
 * Every frame, after other updates have run, the camera eases toward a followed transform and then
 * sets reverb, fog and lighting from its own height. A set tempTarget wins over target, and the
 * camera looks along that target's forward. Otherwise the camera sits at offset, measured along
 * target's own right, up and forward axes, and looks straight at it.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Transform tempTarget;
    public float smoothSpeed = 10;
    public Vector3 offset;

    public AudioReverbZone audioReverbZone;

    public Light Sun;
    public float sunIntensity;

    public AnimationCurve sunFalloff;
    public AnimationCurve lightFalloff;

    void LateUpdate()
    {
        if (tempTarget != null)
        {
            Vector3 desiredPosition = tempTarget.position;
            // Lerp by smoothSpeed × deltaTime closes that fraction of the gap each frame: with 10
            // at 60 fps, about a sixth.
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);
            transform.LookAt(tempTarget.position + tempTarget.forward, Vector3.up);
            transform.position = smoothedPosition;
        }
        else if (target != null)
        {
            Vector3 desiredPosition = target.position + (target.forward * offset.z) + (target.up * offset.y) + (target.right * offset.x);
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);
            transform.LookAt(target.position, Vector3.up);
            transform.position = smoothedPosition;
        }
        // At 0.2 and above counts as air. Below that, the curves below are read at positive depth,
        // so their x axis is metres under y = 0.
        if(transform.position.y >= 0.2)
        {
            audioReverbZone.reverbPreset = AudioReverbPreset.Off;
            RenderSettings.fogDensity = 0.003f;
            RenderSettings.ambientIntensity = 1;

            Sun.intensity = sunIntensity;
        }
        else
        {
            audioReverbZone.reverbPreset = AudioReverbPreset.Underwater;
            // Fog thickens with depth: at y = -130 the density is 0.01 + 130/13000 = 0.02.
            RenderSettings.fogDensity = 0.01f + ((-transform.position.y) / 13000);
            RenderSettings.ambientIntensity = 1 * lightFalloff.Evaluate(transform.position.y * -1);
            RenderSettings.reflectionIntensity = 1 * lightFalloff.Evaluate(transform.position.y * -1);

            Sun.intensity = sunIntensity * sunFalloff.Evaluate(transform.position.y * -1);
            Sun.shadowStrength = 1 * sunFalloff.Evaluate(transform.position.y * -1);

        }
    }
}
