/*
 * Creates every object of the game's one scene by hand and fills each script's public fields with
 * the links a scene file would supply. It covers the prefabs, the submarine with its grabber, the
 * camera, the game manager with its gauges, and the mines, ship, objective, dialogue, crate, water
 * and talking mouth. Build registers itself as scene 0's builder, so LoadScene(0) destroys all
 * roots and runs it again, which repoints every static field at fresh objects. The helpers keep
 * positions in world space, start child lights and texts off unless asked, and hold prefabs out of
 * the scene as originals to copy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 in code from the game's scripts, as the engine's scene file would, and keeps the
/// objects that the host reports on. y = 0 is the water surface.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Replaced on each rebuild; the old objects are destroyed by then, so an earlier reference
    /// compares equal to null.
    /// </summary>
    public static PlayerMovement player;
    public static Grabber grabber;
    public static GameManager gameManager;
    public static UIHolder ui;
    public static CameraFollow cam;
    public static UXO[] mines;
    public static Recovery ship;
    public static Objective objective;
    public static DialogueController dialogue;
    public static MouthTest mouth;
    public static Rigidbody crate;
    public static GameObject pingPrefab, pingHomePrefab, explosionPrefab, splashPrefab;

    public static void Build()
    {
        // Registered first so that SceneManager.LoadScene(0) can rebuild the scene by running this
        // same method.
        SceneManager.builders[0] = Build;

        pingPrefab = Ping("Ping");
        pingHomePrefab = Ping("HomePing");
        explosionPrefab = Prefab("Explosion");
        explosionPrefab.AddComponent<AudioSource>();
        explosionPrefab.AddComponent<SelfDestruct>().timeToDeath = 3;
        splashPrefab = Prefab("Splash");
        splashPrefab.AddComponent<SelfDestruct>().timeToDeath = 2;

        // The submarine, under water facing +z, with the grabber ahead of it.
        var sub = Make("Player", new Vector3(0, -20, 0));
        var body = sub.AddComponent<Rigidbody>();
        body.mass = 1000;
        body.useGravity = false;
        sub.AddComponent<SphereCollider>().radius = 2;
        sub.AddComponent<AudioSource>();
        var hp = sub.AddComponent<Health>();
        player = sub.AddComponent<PlayerMovement>();
        player.speed = 8;
        player.rotSpeed = 100;
        // Engine and boost get AudioSources of their own; GetComponent<AudioSource> on the sub
        // returns the first one added, above, not either of these.
        player.engineSource = sub.AddComponent<AudioSource>();
        player.boostSource = sub.AddComponent<AudioSource>();
        player.boostParticle = sub.AddComponent<ParticleSystem>();
        player.pingParticle = sub.AddComponent<ParticleSystem>();
        player.pingSound = new AudioClip();
        player.pingPrefab = pingPrefab;
        player.pingHomePrefab = pingHomePrefab;
        player.respawnPoint = Make("RespawnPoint", new Vector3(0, -10, 0)).transform;
        player.respawnText = Child("RespawnText", sub.transform);
        // Given in world space; SetParent keeps it, so the grabber sits at local (0, 0, 4) and
        // moves with the sub.
        var claw = Make("Grabber", new Vector3(0, -20, 4), sub.transform);
        // With radius 2 the reach trigger spans z 2 to 6 ahead of the sub's centre.
        var reach = claw.AddComponent<SphereCollider>();
        reach.radius = 2;
        reach.isTrigger = true;
        grabber = claw.AddComponent<Grabber>();
        grabber.prb = body;
        grabber.onLight = Child("OnLight", claw.transform);
        grabber.useLight = Child("UseLight", claw.transform);
        grabber.deliverLight = Child("DeliverLight", claw.transform);

        // Starts where the follow offset puts it: (0, -20, 0) + (0, 3, -10) = (0, -17, -10).
        var cameraObject = Make("Main Camera", new Vector3(0, -17, -10));
        cameraObject.AddComponent<Camera>();
        cam = cameraObject.AddComponent<CameraFollow>();
        cam.target = sub.transform;
        cam.offset = new Vector3(0, 3, -10);
        cam.audioReverbZone = cameraObject.AddComponent<AudioReverbZone>();
        cam.Sun = Make("Sun", new Vector3(0, 100, 0)).AddComponent<Light>();
        cam.sunIntensity = 1.5f;
        // These curves interpolate linearly here: at 100 the sun curve gives 0.5 and the light
        // curve 0.75, and both stay 0 past their last key.
        cam.sunFalloff = new AnimationCurve(new Keyframe(0, 1), new Keyframe(200, 0));
        cam.lightFalloff = new AnimationCurve(new Keyframe(0, 1), new Keyframe(400, 0));

        var managing = Make("GAME MANAGING STUFF", Vector3.zero);
        gameManager = managing.AddComponent<GameManager>();
        gameManager.pauseMenu = Child("PauseMenu", managing.transform);
        gameManager.cam = cam;
        gameManager.player = player;
        gameManager.playerHp = hp;
        gameManager.timerText = Child("Timer", managing.transform).AddComponent<Text>();
        gameManager.endCam = Make("EndCam", new Vector3(0, 30, -60)).transform;
        gameManager.endUI = Child("EndUI", managing.transform).transform;
        // Active itself but under the inactive EndUI, so it shows only once EndUI is on; the
        // status line reads its text regardless.
        gameManager.pointText = Child("Points", gameManager.endUI, true).AddComponent<Text>();
        ui = managing.AddComponent<UIHolder>();
        // factor scales inputValue into the needle's z angle in degrees: an inputValue of 3 gives
        // 30 on Speed, 540 on Boost and 1.5 on Depth.
        ui.GaugeSpeed = Gauge("Speed", managing.transform, 10);
        ui.GaugeBoost = Gauge("Boost", managing.transform, 180);
        ui.GaugeClimb = Gauge("Climb", managing.transform, 5);
        ui.GaugeDepth = Gauge("Depth", managing.transform, 0.5f);
        ui.GaugeCompass = Gauge("Compass", managing.transform, 1);

        // The nearest mine lies a few metres ahead of the grabber; the last is beyond sonar range.
        mines = new[] { Mine("Mine1", new Vector3(0, -20, 9)), Mine("Mine2", new Vector3(40, -60, 80)), Mine("Mine3", new Vector3(-30, -100, 300)) };

        // The 30 by 30 by 40 box around (0, -10, 60) spans y -25 to 5 and z 40 to 80, from above
        // the surface to below the sub's depth.
        var shipObject = Make("Ship", new Vector3(0, -10, 60));
        var hold = shipObject.AddComponent<BoxCollider>();
        hold.size = new Vector3(30, 30, 40);
        hold.isTrigger = true;
        ship = shipObject.AddComponent<Recovery>();
        ship.recoverPoint = Make("RecoverPoint", new Vector3(0, 2, 60), shipObject.transform).transform;
        ship.endSpot = Make("EndSpot", new Vector3(0, 2, 120)).transform;

        var goal = Make("Objective", new Vector3(-40, -20, 20));
        var zone = goal.AddComponent<BoxCollider>();
        zone.size = new Vector3(10, 10, 10);
        zone.isTrigger = true;
        objective = goal.AddComponent<Objective>();
        objective.camPosition = Make("CutsceneCam", new Vector3(-40, -15, 5), goal.transform).transform;
        // Two paragraphs: DisplayNextParagraph shows them on its first two calls and ends the
        // dialogue on the third.
        objective.dialogueText = Dialogue("Mines lie all over this bay, diver.", "Ping them with sonar and bring them to the ship.");
        objective.nextObjective = mines[1].transform;
        dialogue = Make("Dialogue", Vector3.zero).AddComponent<DialogueController>();
        // The box starts off; the status line prints the dialogue text only while it is active.
        dialogue.paragraphText = Child("DialogueBox", dialogue.transform).AddComponent<Text>();

        var crateObject = Make("Crate", new Vector3(10, -5, 10));
        crate = crateObject.AddComponent<Rigidbody>();
        crateObject.AddComponent<BoxCollider>();
        crateObject.AddComponent<Buoyancy>().buoyancy = 1.2f;
        var water = Make("Water", Vector3.zero);
        var surface = water.AddComponent<BoxCollider>();
        // A slab 0.2 m thick centred on y = 0 spans -0.1 to 0.1, so a body crossing the surface
        // passes through it.
        surface.size = new Vector3(2000, 0.2f, 2000);
        surface.isTrigger = true;
        var splash = water.AddComponent<SplashSpawner>();
        splash.particlePrefab = splashPrefab;
        splash.speedThreshold = 2;

        var face = Make("Mouth", Vector3.zero);
        face.AddComponent<SpriteRenderer>();
        mouth = face.AddComponent<MouthTest>();
        var sprites = ScriptableObject.CreateInstance<MouthSprites>();
        sprites.restShape = Sprite("rest");
        sprites.openShape = Sprite("open");
        sprites.closedShape = Sprite("closed");
        sprites.letterShapes = new[] { Shape("aeiou"), Shape("bmp"), Shape("fv") };
        mouth.sprites = sprites;
        mouth.text = "Hello, diver.";
        mouth.dialogueText = Dialogue("Radio check. Do you read me?");
        mouth.dialogueController = dialogue;
    }

    /// <summary>
    /// The constructor adds the object to the scene roots; SetParent then moves it under a parent
    /// while keeping the given world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var made = new GameObject(name);
        made.transform.position = position;
        if (parent != null)
            made.transform.SetParent(parent);
        return made;
    }

    // A light, text or panel on its parent, off until the game turns it on.
    static GameObject Child(string name, Transform parent, bool active = false)
    {
        var child = Make(name, parent.position, parent);
        child.SetActive(active);
        return child;
    }

    static GameObject Prefab(string name)
    {
        // Out of the roots, Engine.Active never sees it: its scripts get no frame messages and no
        // search finds it, leaving it only as an original to copy.
        var prefab = new GameObject(name);
        Engine.roots.Remove(prefab.transform);
        return prefab;
    }

    // A sonar marker: its icon turns on after the delay that the sonar sets.
    static GameObject Ping(string name)
    {
        var root = Prefab(name);
        var icon = Child(name + "Icon", root.transform);
        icon.AddComponent<AudioSource>();
        icon.AddComponent<SonarPing>().distText = icon.AddComponent<Text>();
        var delay = root.AddComponent<DelayActivation>();
        delay.objectToDelay = icon;
        delay.activate = true;
        return root;
    }

    static Gauge Gauge(string name, Transform parent, float factor)
    {
        // Gauge and needle start active so Update turns the needle every frame; the lights start
        // off, which the status line shows as no colour.
        var gauge = Child(name, parent, true).AddComponent<Gauge>();
        gauge.needle = Child(name + "Needle", gauge.transform, true).transform;
        gauge.redLight = Child(name + "Red", gauge.transform);
        gauge.greenLight = Child(name + "Green", gauge.transform);
        gauge.factor = factor;
        return gauge;
    }

    static UXO Mine(string name, Vector3 position)
    {
        var mine = Make(name, position);
        mine.AddComponent<Rigidbody>().mass = 100;
        mine.AddComponent<SphereCollider>().radius = 1;
        mine.AddComponent<ConfigurableJoint>();
        mine.AddComponent<MineLength>();
        var uxo = mine.AddComponent<UXO>();
        uxo.buoyancy = 1;
        uxo.exPrefab = explosionPrefab;
        var tether = mine.AddComponent<Drawline>();
        tether.LineRenderer = mine.AddComponent<LineRenderer>();
        tether.TransformOne = mine.transform;
        // Each anchor is a root of its own at y = -150 straight below its mine, and the Drawline
        // joins the two transforms.
        tether.TransformTwo = Make(name + "Anchor", new Vector3(position.x, -150, position.z)).transform;
        return uxo;
    }

    static DialogueText Dialogue(params string[] paragraphs)
    {
        var text = ScriptableObject.CreateInstance<DialogueText>();
        text.paragraphs = paragraphs;
        return text;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    // Blank placeholder sprites, named for the letters and the mood.
    static MouthShape Shape(string letters) => new MouthShape { letters = letters, neutralShape = Sprite(letters + " neutral"), positiveShape = Sprite(letters + " positive"), negativeShape = Sprite(letters + " negative") };
}
