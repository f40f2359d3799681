/*
 * Plays the built scene through the engine's frames and checks the world around the sub: buoyancy,
 * the camera and underwater look, delayed activation, mine tethers, blasts and damage, the game
 * manager's flow, the talking mouth, the objective cutscene and the recovery ship's scoring.
 * Expected velocities assume one 0.02 s physics step per frame and gravity of 9.81, as the stub's
 * Physics.Simulate integrates them, so 50 frames make one second. Tests that try several cases
 * call Fresh before each, then read Scene fields again, because the rebuild replaces every object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    [Fact]
    public void BuoyancyLiftsOnlyBelowTheSurface()
    {
        Run(1);
        // Under water the crate's net upward acceleration must be 0.2 of gravity, so one frame
        // gives 9.81 × 0.2 × 0.02 ≈ 0.039 m/s; at y 5, above the surface, only gravity's −0.196
        // m/s is left.
        Assert.Equal(9.81f * 0.2f * 0.02f, Scene.crate.linearVelocity.y, 0.0001f);
        Scene.crate.transform.position = new Vector3(10, 5, 10);
        Scene.crate.linearVelocity = Vector3.zero;
        Run(1);
        Assert.Equal(-9.81f * 0.02f, Scene.crate.linearVelocity.y, 0.0001f);
    }

    [Fact]
    public void CameraFollowsTheTargetInItsOwnAxesOrTheTempTarget()
    {
        var cam = Scene.cam;
        // A speed this large lets two frames bring the camera all the way to its goal.
        cam.smoothSpeed = 100;
        Scene.player.canMove = false;
        Scene.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Run(2);
        // With yaw 90 the sub's forward is +x, so an offset held in the target's own axes lands on
        // the x axis; the expected forward, (10, −3, 0) from (−10, −17, 0), points at (0, −20, 0).
        Near(new Vector3(-10, -17, 0), cam.transform.position);
        Near(new Vector3(10, -3, 0).normalized, cam.transform.forward);
        cam.tempTarget = Scene.objective.camPosition;
        Run(2);
        Near(cam.tempTarget.position, cam.transform.position);
    }

    [Fact]
    public void WaterLookChangesAtTwentyCentimetresAndFadesWithDepth()
    {
        var cam = Scene.cam;
        cam.target = null;
        cam.transform.position = new Vector3(0, 0.2f, 0);
        // At 0.2 m the camera still counts as above water, so all four above-water values are
        // compared exactly in one tuple.
        Run(1);
        Assert.Equal((AudioReverbPreset.Off, 0.003f, 1f, 1.5f), (cam.audioReverbZone.reverbPreset, RenderSettings.fogDensity, RenderSettings.ambientIntensity, cam.Sun.intensity));
        cam.transform.position = new Vector3(0, -100, 0);
        Run(1);
        Assert.Equal(AudioReverbPreset.Underwater, cam.audioReverbZone.reverbPreset);
        // At 100 m down the fog is 0.01 plus depth over 13000, about 0.01769.
        Assert.Equal(0.01f + 100 / 13000f, RenderSettings.fogDensity, 0.00001f);
        Assert.Equal((0.75f, 0.75f, 0.75f, 0.5f), (RenderSettings.ambientIntensity, RenderSettings.reflectionIntensity, cam.Sun.intensity, cam.Sun.shadowStrength));
    }

    [Fact]
    public void DelayedActivationTurnsTheObjectOnOnceItsTimeHasRun()
    {
        var delay = Object.Instantiate(Scene.pingPrefab, Vector3.zero, Quaternion.identity).GetComponent<DelayActivation>();
        delay.timeToActivate = 0.1f;
        // Four frames are 0.08 s, short of the 0.1 s delay; six frames are 0.12 s, past it.
        Run(4);
        Assert.False(delay.objectToDelay.activeSelf);
        Run(2);
        Assert.True(delay.objectToDelay.activeSelf);
    }

    [Fact]
    public void TetherRunsRedBetweenTheMineAndItsAnchor()
    {
        Run(1);
        var line = Scene.mines[0].GetComponent<LineRenderer>();
        Assert.Equal((Color.red, Color.red, 0.3f, 0.3f), (line.startColor, line.endColor, line.startWidth, line.endWidth));
        Near(Scene.mines[0].transform.position, line.GetPosition(0));
        Near(new Vector3(0, -150, 9), line.GetPosition(1));
    }

    [Fact]
    public void MineTetherIsTheDepthLessUpToHalfWithin2To150()
    {
        Scene.mines[1].transform.position = new Vector3(0, -1, 0);
        Scene.mines[2].transform.position = new Vector3(0, -400, 0);
        Run(1);
        float Limit(int i) => Scene.mines[i].GetComponent<ConfigurableJoint>().linearLimit.limit;
        // Mine 0 is only held within a range, while mines 1 and 2, placed 1 m and 400 m down, must
        // hit the lower and upper bounds of 2 and 150.
        Assert.InRange(Limit(0), 10, 20);
        Assert.Equal((2f, 150f), (Limit(1), Limit(2)));
    }

    [Fact]
    public void GameStartsUnpausesAndEndsOnTheEndScreenWithThePoints()
    {
        var manager = Scene.gameManager;
        manager.StartGame();
        Assert.True(manager.timerText.gameObject.activeSelf);
        GameManager.isPaused = true;
        Run(1);
        manager.UnPause();
        Run(1);
        Assert.False(manager.pauseMenu.activeSelf);
        GameManager.points = 300;
        GameManager.GameOver();
        Run(1);
        Assert.True(manager.endUI.gameObject.activeSelf);
        Assert.Same(manager.endCam, Scene.cam.target);
        Assert.Equal("Total points: 300", manager.pointText.text);
    }

    [Fact]
    public void RestartReloadsSceneZeroAndQuitEndsTheProgram()
    {
        var oldPlayer = Scene.player;
        Scene.gameManager.StartGame();
        GameManager.points = 200;
        GameManager.GameOver();
        Scene.gameManager.Restart();
        Assert.True(oldPlayer == null && Scene.player != null);
        // After a restart the static flags come back paused, not started, not over, with no
        // points.
        Assert.Equal((true, false, false, 0), (GameManager.isPaused, GameManager.isStarted, GameManager.gameOver, GameManager.points));
        bool quit = false;
        void Quit() => quit = true;
        Application.quitting += Quit;
        Scene.gameManager.Quit();
        // Application.quitting is a static event, so the handler is removed at once to keep it out
        // of later tests.
        Application.quitting -= Quit;
        Assert.True(quit);
    }

    [Fact]
    public void BlastDamagesByDistanceAndAKillEndsTheGame()
    {
        var hp = Scene.gameManager.playerHp;
        Scene.player.transform.position = Scene.mines[1].transform.position + new Vector3(25, 0, 0);
        Scene.mines[1].Explode();
        // At 25 m the mine's 30 damage is scaled to 0.75, leaving 77.5 health.
        Assert.Equal(100 - 30 * 0.75f, hp.health, 0.001f);
        Assert.False(hp.isDead);
        Scene.gameManager.StartGame();
        Scene.player.transform.position = new Vector3(0, -20, 5);
        Scene.mines[0].damage = 1000;
        Scene.mines[0].Explode();
        // The game has to be started, and one frame run, before a lethal blast sets gameOver and
        // hides the timer.
        Run(1);
        Assert.True(GameManager.gameOver);
        Assert.False(Scene.gameManager.timerText.gameObject.activeSelf);
    }

    [Fact]
    public void MouthShapeFollowsTheLetterAndEmotion()
    {
        var sprites = Scene.mouth.sprites;
        var vowels = sprites.letterShapes[0];
        Assert.Same(vowels.neutralShape, sprites.GetSprite('a', Emotion.Neutral));
        Assert.Same(vowels.positiveShape, sprites.GetSprite('e', Emotion.Positive));
        Assert.Same(vowels.negativeShape, sprites.GetSprite('o', Emotion.Negative));
        Assert.Same(sprites.closedShape, sprites.GetSprite('.', Emotion.Neutral));
        Assert.Same(sprites.closedShape, sprites.GetSprite(' ', Emotion.Neutral));
        Assert.Same(sprites.openShape, sprites.GetSprite('h', Emotion.Neutral));
    }

    [Fact]
    public void MouthStepsThroughTheTextThenRests()
    {
        var mouth = Scene.mouth;
        var sprites = mouth.sprites;
        var shown = mouth.GetComponent<SpriteRenderer>();
        mouth.text = "hi.";
        mouth.emotion = Emotion.Positive;
        // The counts add up: the h shows by frame 3, the i by 8, the full stop's closed mouth by
        // 33 and the rest shape by 43.
        Run(3);
        Assert.Same(sprites.openShape, shown.sprite);
        Run(5);
        Assert.Same(sprites.letterShapes[0].positiveShape, shown.sprite);
        Run(25);
        Assert.Same(sprites.closedShape, shown.sprite);
        Run(10);
        Assert.Same(sprites.restShape, shown.sprite);
    }

    [Fact]
    public void ObjectiveCutsceneShowsItsDialogueThenFreesThePlayer()
    {
        var objective = Scene.objective;
        var box = Scene.dialogue.paragraphText;
        var player = Scene.player;
        // Driving in, the grabber's trigger ahead of the hull enters first.
        var arrival = new Vector3(-40, -20, 9.5f);
        player.transform.position = arrival;
        Run(1);
        Assert.False(player.canMove);
        Assert.Same(objective.camPosition, Scene.cam.tempTarget);
        Assert.Equal(objective.dialogueText.paragraphs[0], box.text);
        Run(1, "Return");
        Assert.Equal(objective.dialogueText.paragraphs[1], box.text);
        Run(1);
        Run(1, "Return");
        Assert.False(box.gameObject.activeSelf);
        Assert.True(player.canMove && Scene.cam.tempTarget == null);
        Run(1);
        // The second mine lies 80 m to the right and 70.5 m ahead.
        Assert.Equal(-48.61f, Scene.ui.GaugeCompass.inputValue, 0.01f);

        player.transform.position = Vector3.zero;
        // Leaving and driving back in must not start the cutscene again, so the player stays free.
        Run(1);
        player.transform.position = arrival;
        Run(1);
        Assert.True(player.canMove);

        Scene.mouth.StartDialogue();
        // The mouth's own dialogue uses the same paragraph box the objective used.
        Assert.Equal(Scene.mouth.dialogueText.paragraphs[0], box.text);
    }

    [Fact]
    public void ShipTakesEachMineOnceThenEndDropsAndScoresThem()
    {
        var ship = Scene.ship;
        var (first, second) = (Scene.mines[0], Scene.mines[1]);
        first.transform.position = ship.transform.position;
        Run(2);
        Assert.True(first.recovered && first.GetComponent<Rigidbody>().isKinematic);
        float gap = Vector3.Distance(first.transform.position, ship.recoverPoint.position);
        Run(10);
        // A recovered mine must keep closing on the recover point over the next ten frames.
        Assert.True(Vector3.Distance(first.transform.position, ship.recoverPoint.position) < gap);
        second.transform.position = ship.transform.position;
        Run(10);
        Assert.False(first.gameObject.activeSelf);
        // recoveredUXO keeps the mines in the order the ship took them.
        Assert.Equal(new[] { first, second }, ship.recoveredUXO);

        ship.End();
        Run(1);
        // One frame after End the first mine is at the end spot and scored 100; the second scores
        // between 96 and 106 frames later, about two seconds at 50 frames per second.
        Assert.Equal(100, GameManager.points);
        Assert.True(first.gameObject.activeSelf && !first.GetComponent<Rigidbody>().isKinematic);
        Near(ship.endSpot.position, first.transform.position);
        Run(95);
        Assert.Equal(100, GameManager.points);
        Run(10);
        Assert.Equal(200, GameManager.points);
    }

    [Fact]
    public void SelfDestructRemovesItselfOrItsParentInTime()
    {
        var boom = Object.Instantiate(Scene.explosionPrefab, Vector3.zero, Quaternion.identity);
        // The explosion prefab must remove itself between frames 140 and 160, that is 2.8 to 3.2
        // seconds.
        Run(140);
        Assert.False(boom == null);
        Run(20);
        Assert.True(boom == null);
        var parent = new GameObject("Parent");
        var child = new GameObject("Child");
        child.transform.SetParent(parent.transform);
        var destruct = child.AddComponent<SelfDestruct>();
        destruct.killParent = true;
        // With killParent set, the child's SelfDestruct takes its parent down within 260 frames,
        // 5.2 seconds.
        Run(260);
        Assert.True(parent == null);
    }

    [Fact]
    public void FastBodyThroughTheSurfaceSplashesAndASlowOneDoesNot()
    {
        foreach (var speed in new[] { 0.5f, 5 })
        {
            Fresh();
            Scene.crate.transform.position = new Vector3(10, -0.7f, 10);
            Scene.crate.linearVelocity = new Vector3(0, speed, 0);
            Run(10);
            // Only the case whose speed is above 2 may leave a splash; Fresh before each case
            // clears splashes from the one before.
            Assert.Equal(speed > 2, Roots("Splash").Any());
        }
        // The last scene built is the 5 m/s one, whose single splash must sit on the surface at y
        // 0 above the crate.
        Near(new Vector3(10, 0, 10), Roots("Splash").Single().position);
    }

    [Fact]
    public void UxoFloatsAndOnlyAHardImpactOnAnArmedUnrecoveredOneExplodes()
    {
        Scene.mines[0].buoyancy = 2;
        Run(1);
        // A buoyancy of 2 must leave a net upward pull of one g, 9.81 × 0.02 per frame.
        Assert.Equal(9.81f * 0.02f, Scene.mines[0].GetComponent<Rigidbody>().linearVelocity.y, 0.0001f);
        bool Rammed(float speed, System.Action<UXO> setup)
        {
            Fresh();
            setup(Scene.mines[0]);
            Scene.player.transform.position = new Vector3(0, -20, 5.9f);
            Scene.player.GetComponent<Rigidbody>().linearVelocity = new Vector3(0, 0, speed);
            // The stub reports an impulse only on the first frame of contact, from the relative
            // velocity over the summed inverse masses, so the ramming speed sets how hard the hit
            // is.
            Run(2);
            return Scene.mines[0] == null;
        }
        Assert.True(Rammed(15, mine => { }));
        Assert.False(Rammed(8, mine => { }));
        // A hard hit must leave a recovered or a disarmed mine in place.
        Assert.False(Rammed(15, mine => mine.recovered = true));
        Assert.False(Rammed(15, mine => mine.armed = false));
    }

    [Fact]
    public void ExplosionScalesAndPitchesByItsChargeAndPushesBodies()
    {
        Scene.mines[0].tntKg = 200;
        Scene.mines[0].Explode();
        var boom = Roots("Explosion").Single();
        // A 200 kg charge must give the explosion a scale of 2 on each axis.
        Near(new Vector3(2, 2, 2), boom.localScale);
        Assert.InRange(boom.GetComponent<AudioSource>().pitch, 0.4f, 0.6f);
        Run(1);
        // The blast's push must show in the player's velocity as motion toward −z.
        Assert.True(Scene.player.GetComponent<Rigidbody>().linearVelocity.z < 0);
    }
}
