/*
 * Steers the player submarine of a freshly built scene with held buttons and axes and checks its
 * velocity, rotation, gauges, sonar markers, respawn and grabbing. SceneTest's constructor builds
 * the scene before each test, and a test needing a second clean start calls Fresh, which replaces
 * the player, so Body and Turn look the player up on every read. Run clears all input after its
 * last frame, so each call names the input it wants.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SubmarineTests : SceneTest
{
    static Rigidbody Body => Scene.player.GetComponent<Rigidbody>();
    static Vector3 Turn => Scene.player.transform.rotation.eulerAngles;

    [Fact]
    public void ThrustPushesAlongTheSubsOwnAxesWithEngineSound()
    {
        // Vertical, Vertical2 and Horizontal at 1 give forward, up and right thrust; the expected
        // direction has three equal parts, so the three thrusts must be equal in strength.
        Scene.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Run(2, "Vertical=1", "Vertical2=1", "Horizontal=1");
        // Facing +x, the sub's up is +y and its right is -z.
        Near(new Vector3(1, 1, -1).normalized, Body.linearVelocity.normalized);
        Assert.True(Scene.player.engineSource.volume > 0);
    }

    [Fact]
    public void MousePitchesInvertiblyAndYaws()
    {
        Run(5, "Mouse Y=1");
        Assert.InRange(Turn.x, 0.1f, 30);
        Fresh();
        Scene.player.ToggleInvert(true);
        Run(5, "Mouse Y=1", "Mouse X=1");
        // eulerAngles gives 0 to 360, so a negative pitch of up to 30 degrees reads as 330 to
        // 359.9.
        Assert.InRange(Turn.x, 330, 359.9f);
        Assert.InRange(Turn.y, 0.1f, 30);
    }

    [Fact]
    public void RollIsZeroedAndPitchHeldWithin30Degrees()
    {
        Scene.player.transform.rotation = Quaternion.Euler(60, 0, 45);
        Run(1);
        // Turned compares forward and up vectors, so in one frame the roll of 45 must be gone and
        // the pitch of 60 cut to 30.
        Turned(Quaternion.Euler(30, 0, 0), Scene.player.transform);
        Scene.player.transform.rotation = Quaternion.Euler(-60, 10, 0);
        Run(1);
        Turned(Quaternion.Euler(-30, 10, 0), Scene.player.transform);
    }

    [Fact]
    public void AboveWaterOnlyGravityActsAndAFrozenSubIsKinematic()
    {
        Scene.player.transform.position = new Vector3(0, 10, 0);
        Run(1);
        var before = Body.linearVelocity;
        Run(1, "Vertical=1");
        // With thrust held above water the only change allowed is one frame of gravity, 9.81 ×
        // 0.02 = 0.196 m/s downward.
        Near(before + new Vector3(0, -9.81f * 0.02f, 0), Body.linearVelocity);
        Scene.player.canMove = false;
        Run(1);
        Assert.True(Body.isKinematic);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void BoostDrainsFuelAndRefillsWhenReleased()
    {
        var player = Scene.player;
        var gauge = Scene.ui.GaugeBoost;
        Run(50, "Fire3");
        Assert.Equal(4, player.boostFuel, 0.01f);
        Assert.True(Body.linearVelocity.z > 5 && gauge.greenLight.activeSelf);
        player.boostFuel = 0;
        Run(1, "Fire3");
        Assert.True(gauge.redLight.activeSelf);
        Run(10);
        // Ten released frames are 0.2 s and must refill 0.2, one unit per second.
        Assert.Equal(0.2f, player.boostFuel, 0.01f);
    }

    [Fact]
    public void GaugesReadTheSubAndLightTheirWarnings()
    {
        var ui = Scene.ui;
        // Frozen, the body keeps the velocity set here.
        Scene.player.canMove = false;
        Scene.player.transform.position = new Vector3(0, -3, 0);
        Body.linearVelocity = new Vector3(0, 0, 18.47f);
        Run(2);
        Assert.Equal(-3, ui.GaugeDepth.inputValue);
        Assert.True(ui.GaugeDepth.greenLight.activeSelf && ui.GaugeSpeed.redLight.activeSelf);
        Turned(Quaternion.Euler(0, 0, 180), ui.GaugeCompass.needle);

        Scene.player.transform.position = new Vector3(0, -480, 0);
        Body.linearVelocity = new Vector3(0, 18, 0);
        // The needle must roll by minus atan(40 / 80) = 26.565 degrees, the bearing of this mine
        // from straight ahead.
        Scene.player.target = Scene.mines[1].transform;
        Run(2);
        // 18 m/s straight up lights the climb warning, yet a speed of 18 leaves the speed lamp
        // dark, so its threshold lies between 18 and 18.47.
        Assert.True(ui.GaugeDepth.redLight.activeSelf && ui.GaugeClimb.redLight.activeSelf);
        Assert.False(ui.GaugeSpeed.redLight.activeSelf);
        // The second mine lies 40 m to the right and 80 m ahead.
        Turned(Quaternion.Euler(0, 0, -26.565f), ui.GaugeCompass.needle);
    }

    [Fact]
    public void SonarMarksMinesInRangeAndTheShipThenCoolsDown()
    {
        Run(1, "Fire2");
        var markers = Engine.roots.Select(t => t.GetComponent<DelayActivation>()).Where(d => d != null).ToList();
        float Delay(string name, Component at) => markers.Single(m => m.gameObject.name == name && Vector3.Distance(m.transform.position, at.transform.position) < 0.01f).timeToActivate;
        // Delay needs exactly one marker within 1 cm of each of mine 0, mine 1 and the ship, so
        // these three are all, and the third mine is not marked.
        Assert.Equal(3, markers.Count);
        Assert.Equal(0.09f, Delay("Ping", Scene.mines[0]), 0.001f);
        Assert.Equal(0.9798f, Delay("Ping", Scene.mines[1]), 0.001f);
        Assert.Equal(0.3041f, Delay("HomePing", Scene.ship), 0.001f);
        Run(1);
        // A second ping two frames later must add no marker.
        Run(1, "Fire2");
        Assert.Equal(3, Engine.roots.Count(t => t.GetComponent<DelayActivation>() != null));
    }

    [Fact]
    public void SonarMarkerShowsItsDistanceAndFacesTheCamera()
    {
        var marker = Object.Instantiate(Scene.pingPrefab, new Vector3(0, -20, 150), Quaternion.identity);
        marker.GetComponent<DelayActivation>().timeToActivate = 0;
        Run(3);
        var icon = marker.GetComponent<DelayActivation>().objectToDelay.transform;
        Assert.Equal("150m", icon.GetComponent<SonarPing>().distText.text);
        Assert.Equal(1, icon.GetComponent<AudioSource>().pitch, 0.001f);
        var toCamera = Camera.main.transform.position - icon.position;
        Near(toCamera.normalized, icon.forward);
        // The icon is scaled to half its distance from the camera, so its apparent size does not
        // change with distance.
        Assert.Equal(toCamera.magnitude / 2, icon.localScale.x, 0.001f);
    }

    [Fact]
    public void StrandedSubShowsTheRespawnTextAndRBringsItBack()
    {
        var player = Scene.player;
        player.transform.position = new Vector3(0, 200, 0);
        // Stranded 200 m up, the text must stay hidden for 200 frames (4 s) and show by 260 (5.2
        // s).
        Run(200);
        Assert.False(player.respawnText.activeSelf);
        Run(60);
        Assert.True(player.respawnText.activeSelf);
        Run(1, "R");
        Near(player.respawnPoint.position, player.transform.position, 0.01f);
        Run(1);
        Assert.False(player.respawnText.activeSelf);
    }

    [Fact]
    public void GrabCarriesTheMineAndFireOneAgainDropsIt()
    {
        var mine = Scene.mines[0].GetComponent<Rigidbody>();
        Scene.player.transform.position = new Vector3(0, -20, 3);
        // A rock without a body in the grabber's reach, heard after the mine, leaves the mine the
        // candidate.
        new GameObject("Rock").AddComponent<BoxCollider>().transform.position = Scene.grabber.transform.position;
        Run(1, "Fire1");
        var joint = Scene.player.GetComponent<FixedJoint>();
        Assert.Same(mine, joint.connectedBody);
        Assert.True(Scene.grabber.useLight.activeSelf);
        Run(50, "Vertical=1");
        // The stub's fixed joint keeps the offset taken at grab time and copies the player's
        // velocity to the mine, so after 50 frames of thrust the mine is still 6 m ahead.
        Assert.Equal(6, mine.transform.position.z - Scene.player.transform.position.z, 0.05f);
        Run(1, "Fire1");
        Assert.Null(Scene.grabber.currentObj);
        // The joint is checked with == so that a destroyed component counts as gone.
        Assert.True(joint == null);
    }

    [Fact]
    public void DeliveredMineIsLetGoAndALostJointClearsTheHold()
    {
        var grabber = Scene.grabber;
        Scene.player.transform.position = new Vector3(0, -20, 3);
        Run(1, "Fire1");
        Run(1);
        // The mine, carried 6 m ahead, enters the ship's hold.
        Scene.player.transform.position = new Vector3(0, -20, 54);
        // Teleporting the sub takes the mine along, because the fixed joint puts the held body
        // back at its first offset from the anchor on every step.
        Run(1);
        Assert.True(Scene.mines[0].recovered);
        Assert.True(grabber.currentObj == null && grabber.currentJoint == null);

        Scene.player.transform.position = Scene.mines[1].transform.position - new Vector3(0, 0, 6);
        Run(1);
        Run(1, "Fire1");
        // Destroying the joint from outside, without Fire1, must still drop the hold on the next
        // frame.
        Object.Destroy(grabber.currentJoint);
        Run(1);
        Assert.Null(grabber.currentObj);
    }
}
