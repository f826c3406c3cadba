// The engine's part of the game: its three scenes, built in code from the game's own components with blank
// placeholder art (no models, textures or sounds: names, transforms, colliders, blank textures and clips).
using System;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Tilt of the slope box about the x axis in degrees; SurfaceY, BuildSlope and every placement
    /// on the run derive from it.
    /// </summary>
    public const float SlopeAngle = 20f;

    /// <summary>Where each of the map's drop points stands on the slope (world z).</summary>
    static readonly (string name, float z)[] spawns =
    {
        ("TopSpawn", -270), ("MountainSpawn", -200), ("CourseSpawn", -130), ("HinderCourseSpawn", -60),
        ("ChildrenTutorialSpawn1", 0), ("ChildrenTutorialSpawn2", 60), ("ChildrenTutorialSpawn3", 120)
    };

    /// <summary>The courses the missions name, each a row of gates down the slope (world z).</summary>
    static readonly (string name, float[] gates)[] courses =
    {
        ("Course1", new float[] { -240, -210, -180, -150 }), ("Course2", new float[] { -30, 0, 30 }),
        ("Course3", new float[] { -100, -70, -40 }), ("TurorialCourse1", new float[] { 150, 180, 210 })
    };

    /// <summary>
    /// Handed to Game as BaseConfigURL when a scene's builder runs, so it has to be set before the
    /// scene loads.
    /// </summary>
    public static string PortalURL = "http://127.0.0.1:5080";

    /// <summary>
    /// The layers are defined here first so that the builders' NameToLayer calls find them; the
    /// mountain scene is registered under Game.MainScene.
    /// </summary>
    public static void Register()
    {
        LayerMask.Define(8, "Ground");
        LayerMask.Define(9, "Triggers");
        LayerMask.Define(10, "Environment");
        Engine.RegisterScene("Splash", () =>
        {
            AddGame();
            Obj("Splash").AddComponent<Splash>().LoadingBackground = Tex("LoadingBackground");
        });
        Engine.RegisterScene("MainMenu", () =>
        {
            AddGame();
            Obj("MainMenu").AddComponent<MainMenu>().MainMenuBackground = Tex("MainMenuBackground");
        });
        Engine.RegisterScene(Game.MainScene, BuildMountain);
    }

    /// <summary>The height of the slope's surface at world z.</summary>
    public static float SurfaceY(float z)
    {
        float a = SlopeAngle * Mathf.Deg2Rad;
        // The slope box is 2 thick and centred on the origin, so its top face is local y = 1.
        // Rotating by a about x turns local z t into world y = cos a - t sin a and z = sin a + t
        // cos a. Eliminating t leaves 1/cos a - z tan a. At 20 degrees, z = 0 gives about 1.06, z
        // = -270 about 99.4 and z = 270 about -97.2.
        return 1f / Mathf.Cos(a) - z * Mathf.Tan(a);
    }

    static void AddGame()
    {
        Obj("Game").AddComponent<Game>().BaseConfigURL = PortalURL;
        Obj("Kongregate").AddComponent<Kongregate>();
    }

    static void BuildMountain()
    {
        AddGame();
        BuildSlope();

        foreach (var spawn in spawns)
        {
            // Drop points stand 1.2 above the surface, the same lift the rider gets at the top
            // spawn.
            Obj(spawn.name, new Vector3(0, SurfaceY(spawn.z) + 1.2f, spawn.z)).AddComponent<Spawn>();
        }
        foreach (var course in courses) BuildCourse(course.name, course.gates);

        // The end zone is an 80-high trigger spanning z 250 to 290 across the whole 300 width, so
        // it covers the slope's lower edge near z 282.
        GameObject endZone = Obj("EndZone", new Vector3(0, SurfaceY(270), 270));
        endZone.tag = "EndZone";
        endZone.layer = LayerMask.NameToLayer("Triggers");
        Box(endZone, new Vector3(300, 80, 40), true);

        SnowboardController rider = BuildRider(new Vector3(0, SurfaceY(-270) + 1.2f, -270));

        // The camera starts 10 behind the rider and 3 above the surface at z -280, about 106 in
        // all, against the rider's 100.6.
        GameObject camera = Obj("Main Camera", new Vector3(0, SurfaceY(-280) + 3, -280));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<MotionBlur>().enabled = false;
        camera.AddComponent<GlowEffect>().enabled = false;
        SnowCamera snowCamera = camera.AddComponent<SnowCamera>();
        snowCamera.target = rider.transform;
        snowCamera.snowboarder = rider;
        snowCamera.Distance = 6;
        snowCamera.Height = 2;
        camera.AddComponent<WindManager>();

        GameObject hud = Obj("GameHUD");
        GameHUD gameHUD = hud.AddComponent<GameHUD>();
        gameHUD.GUIWheel = Obj("TrickWheel", Vector3.zero, hud.transform).AddComponent<GUITexture>();
        gameHUD.WheelCenter = Tex("WheelCenter");
        gameHUD.WheelUp = Tex("WheelUp");
        gameHUD.WheelRight = Tex("WheelRight");
        gameHUD.WheelDown = Tex("WheelDown");
        gameHUD.WheelLeft = Tex("WheelLeft");
        GameObject gauge = Obj("JumpGauge", Vector3.zero, hud.transform);
        gauge.AddComponent<Gauge>();
        Obj("GaugeFrame", Vector3.zero, gauge.transform).AddComponent<GUITexture>();
        Obj("GaugeMeter", Vector3.zero, gauge.transform).AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 100, 10);

        Obj("GameMenu").AddComponent<GameMenu>();
        Obj("Mission").AddComponent<Mission>();
        Obj("CareerDialog").AddComponent<CareerDialog>().Map = Tex("Map", 600, 400);
        Obj("CourseManager").AddComponent<CourseManager>();
        Obj("TerrainManager").AddComponent<TerrainManager>();

        GameObject sounds = Obj("SoundManager");
        sounds.AddComponent<AudioSource>();
        SoundManager soundManager = sounds.AddComponent<SoundManager>();
        // Gives each public AudioClip field of SoundManager a blank clip named after the field, so
        // none of those fields stays null.
        foreach (var field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(soundManager, new AudioClip { name = field.Name });
        }

        TextViewer viewer = Obj("TextViewer").AddComponent<TextViewer>();
        GameObject popup3D = Obj("Popup3DText");
        popup3D.AddComponent<TextMesh>();
        popup3D.AddComponent<MeshRenderer>();
        popup3D.AddComponent<PopupText>();
        // The popup objects are built as ordinary scene objects and handed to Engine.MakePrefab as
        // the viewer's templates.
        viewer.Popup3DText = Engine.MakePrefab(popup3D);
        GameObject popupGUI = Obj("PopupGUIText");
        popupGUI.AddComponent<GUIText>();
        popupGUI.AddComponent<PopupGUIText>();
        viewer.PopupGUIText = Engine.MakePrefab(popupGUI);

        IconFactory icons = Obj("IconFactory").AddComponent<IconFactory>();
        icons.Icon_OK = Tex("Icon_OK");
        icons.Icon_Fail = Tex("Icon_Fail");
        icons.Icon_Lift = Tex("Icon_Lift");
        icons.Icon_Heli = Tex("Icon_Heli");
        icons.Icon_Scooter = Tex("Icon_Scooter");

        // Lift1 stands at z 250 near the bottom and names Lift2, at z -250, as its next lift.
        LiftWire lower = BuildLift("Lift1", 250);
        lower.NextLift = BuildLift("Lift2", -250);
    }

    static void BuildSlope()
    {
        GameObject slope = Obj("Slope", new Vector3(0, 0, 0));
        slope.transform.rotation = Quaternion.Euler(SlopeAngle, 0, 0);
        slope.layer = LayerMask.NameToLayer("Ground");
        // A 300 by 2 by 600 box, so the run spans local z -300 to 300.
        Box(slope, new Vector3(300, 2, 600), false);

        float a = SlopeAngle * Mathf.Deg2Rad;
        // This is the corner of the top face at local z 300, with endY about -101.7 and endZ about
        // 282.2. The runout box is 2 thick and centred 1 lower and 200 further on. Its top is
        // therefore at endY and it starts at endZ, continuing flat from the slope's lower edge for
        // 400.
        float endY = Mathf.Cos(a) - 300 * Mathf.Sin(a), endZ = Mathf.Sin(a) + 300 * Mathf.Cos(a);
        GameObject flat = Obj("Runout", new Vector3(0, endY - 1, endZ + 200));
        flat.layer = LayerMask.NameToLayer("Ground");
        Box(flat, new Vector3(300, 2, 400), false);

        // The mountain's terrain under the slope, all snow, and its neighbour to the east.
        foreach (var tile in new[] { ("Terrain", -500f), ("TerrainEast", 500f) })
        {
            // Tiles are 1000 wide, so the first covers x -500 to 500 and the second x 500 to 1500,
            // both z -500 to 500, with their origin 400 below the world origin.
            GameObject terrain = Obj(tile.Item1, new Vector3(tile.Item2, -400, -500));
            TerrainData data = new TerrainData { name = tile.Item1 + "Data", size = new Vector3(1000, 800, 1000), alphamapLayers = 2 };
            // The array is indexed height, width, layer, as SetAlphamaps takes it; layer 0 stays 0
            // and layer 1 gets full weight everywhere.
            float[,,] snow = new float[data.alphamapHeight, data.alphamapWidth, 2];
            for (int y = 0; y < data.alphamapHeight; y++)
                for (int x = 0; x < data.alphamapWidth; x++) snow[y, x, 1] = 1f;
            data.SetAlphamaps(0, 0, snow);
            terrain.AddComponent<Terrain>().terrainData = data;
            terrain.AddComponent<TerrainCollider>();
        }
    }

    static void BuildCourse(string name, float[] gates)
    {
        GameObject course = Obj(name);
        course.AddComponent<Course>().ID = name;
        for (int i = 0; i < gates.Length; i++)
        {
            // Each gate is a post named after its course and number, with a trigger child at the
            // same point.
            GameObject post = Obj(name + "Gate" + (i + 1), new Vector3(0, SurfaceY(gates[i]), gates[i]), course.transform);
            GameObject trigger = Obj("GateTrigger", new Vector3(0, SurfaceY(gates[i]), gates[i]), post.transform);
            trigger.tag = "Gate";
            trigger.layer = LayerMask.NameToLayer("Triggers");
            trigger.AddComponent<MeshRenderer>();
            // The centre is raised by 4 so the 8-high box rises from the surface rather than
            // sitting half below it.
            Box(trigger, new Vector3(8, 8, 1), true).center = new Vector3(0, 4, 0);
            // Only the last gate of Course1, at z -150, is flagged as an end zone.
            trigger.AddComponent<Gate>().IsEndZone = name == "Course1" && i == gates.Length - 1;
        }
    }

    static SnowboardController BuildRider(Vector3 position)
    {
        GameObject go = Obj("Player", position);
        go.tag = "Player";
        go.AddComponent<CharacterController>();
        SnowboardController sc = go.AddComponent<SnowboardController>();
        go.AddComponent<Player>();
        go.AddComponent<AudioSource>();
        go.AddComponent<SnowboardSounds>();
        go.AddComponent<PushBodies>();
        go.AddComponent<HeadLookController>();

        sc.trail = Obj("Trail", position, go.transform).AddComponent<TimeTrails>();
        sc.boostEmitter = Obj("BoostParticles", position, go.transform).AddComponent<ParticleEmitter>();
        sc.snowParticles = new[] { Obj("SnowParticles", position, go.transform).AddComponent<ParticleEmitter>() };
        sc.PerfectLandPrefab = Engine.MakePrefab(Obj("PerfectLand")).transform;

        GameObject model = Obj("Snowboarder2", position, go.transform);
        model.AddComponent<Animation>();
        SnowboardAnimations animations = model.AddComponent<SnowboardAnimations>();
        GameObject board = Obj("Snowboard", position - Vector3.up, model.transform);
        board.AddComponent<Board>();
        // Bip01 holds Pelvis, which holds Spine. Spine holds Spine1 (which holds Spine2) and both
        // thighs, each thigh holds a calf and each calf a foot, and every bone starts at the
        // rider's position.
        GameObject root = Obj("Bip01", position, model.transform);
        Transform pelvis = Obj("Bip01 Pelvis", position, root.transform).transform;
        Transform spine = Obj("Bip01 Spine", position, pelvis).transform;
        Obj("Bip01 Spine2", position, Obj("Bip01 Spine1", position, spine).transform);
        foreach (string side in new[] { "L", "R" })
        {
            Transform thigh = Obj("Bip01 " + side + " Thigh", position, spine).transform;
            Obj("Bip01 " + side + " Foot", position, Obj("Bip01 " + side + " Calf", position, thigh).transform);
        }
        animations.Root = root;
        animations.rotTrans = root.transform;
        return sc;
    }

    static LiftWire BuildLift(string name, float z)
    {
        // Lifts stand at x -140, inside the slope's 150 half width, on the surface at their z.
        GameObject lift = Obj(name, new Vector3(-140, SurfaceY(z), z));
        foreach (string part in new[] { "LiftSlot01", "LiftSlot02", "LiftSlot03", "LiftSlot04" })
        {
            // Four slots stand 10 above the lift base, and the four wires sit at the base itself.
            Obj(part, lift.transform.position + new Vector3(0, 10, 0), lift.transform);
        }
        for (int i = 1; i <= 4; i++) Obj("LiftWire0" + i, lift.transform.position, lift.transform);
        return lift.AddComponent<LiftWire>();
    }

    static GameObject Obj(string name) { return Obj(name, Vector3.zero); }

    static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Blank textures default to 1 by 1; only the career map is made 600 by 400.
    /// </summary>
    static Texture2D Tex(string name, int width = 1, int height = 1) { return new Texture2D(width, height) { name = name }; }
}
