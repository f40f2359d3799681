using UnityEngine;

/// <summary>
/// The submarine's instruments, fed by PlayerMovement.
/// </summary>
public class UIHolder : MonoBehaviour
{
    public Gauge GaugeSpeed;
    public Gauge GaugeBoost;
    public Gauge GaugeClimb;
    public Gauge GaugeDepth;
    public Gauge GaugeCompass;
}
