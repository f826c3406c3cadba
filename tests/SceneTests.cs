// The mountain's other parts: popups, sounds on events, lifts, terrain, gauges, the loader, pushing and rails.
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void PopupsShowTheirTextAndFadeAway()
    {
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        // The popup variant is expected to be destroyed after the frames below, while the plain 3D
        // text must stay at full alpha.
        PopupText fading = TextViewer.CreatePopup3DText("+100", Vector3.zero);
        PopupText staying = TextViewer.Create3DText("Gate 1", new Vector3(200, 0, 0));
        Assert.Equal("+100", fading.GetComponent<TextMesh>().text);
        // Two fade texts are queued back to back: after 3 frames only the first shows, and after
        // 20 more the second has replaced it, so they display one at a time in call order.
        TextViewer.CreateGUIFadeText("Perfect!");
        TextViewer.CreateGUIFadeText("Again!");
        Engine.RunFrames(3);
        Assert.True(World.Screen("GUIText: Perfect!"));
        Assert.False(World.Screen("GUIText: Again!"));
        Engine.RunFrames(20);
        Assert.True(World.Screen("GUIText: Again!"));
        Engine.RunFrames(200);
        // Assert.False on a Unity object uses its bool conversion, which is false once the object
        // is destroyed, so this checks that the fading popup removed itself and that the plain
        // text still exists.
        Assert.False(fading);
        Assert.True(staying);
        // An alpha of exactly 1 means the plain 3D text never started fading.
        Assert.Equal(1f, staying.renderer.material.color.a);
        // Facing away from the camera, so that its text reads from the camera.
        Assert.True(Vector3.Angle(staying.transform.forward, staying.transform.position - Camera.mainCamera.transform.position) < 1);
        // After all these frames no GUI text of any kind is left on screen, so the fade texts
        // clear themselves too.
        Assert.False(World.Screen("GUIText:"));
    }

    [Fact]
    public void SoundsPlayOnTheGamesEvents()
    {
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        // The ride and wind clips are logged from scene start alone, before any mission or event.
        Assert.Contains("Play sound RideClip", Engine.Log);
        Assert.Contains("Play sound WindClip", Engine.Log);
        // Fresh stats are set first; starting Tutorial1 is then expected to log the score music.
        PlayerManager.Instance.SetStats(new PlayerStats());
        RideStateManager.Instance.StartMission(MissionManager.Instance.GetMissionByID("Tutorial1"));
        Assert.Contains("Play sound ScoreMusic01", Engine.Log);
        // Marking the current jump as a perfect landing before sending OnLand makes one landing
        // log both the perfect-trick clip and the ordinary land-trick clip.
        Player.SC.Jump.CurrentJump.PerfectLanding = true;
        GameEvents.SendEvent(GameEventType.OnLand, Player.SC);
        Assert.Contains("Play sound PerfectTrickClip", Engine.Log);
        Assert.Contains("Play sound LandTrickClip", Engine.Log);
    }

    [Fact]
    public void LiftWiresTerrainNeighboursAndGaugeAreSetUp()
    {
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        LiftWire lift = GameObject.Find("Lift1").GetComponent<LiftWire>();
        Transform wire = lift.transform.FindChild("LiftWire01");
        // span runs from this lift's first slot to the next lift's first slot, and the wire must
        // point along it within 0.1 degrees.
        Vector3 span = lift.NextLift.Slots[0].position - lift.Slots[0].position;
        Assert.True(Vector3.Angle(wire.forward, span) < 0.1f);
        // The wire's length scale is span length × 0.2 × 0.39, compared to two decimals; a
        // 100-unit span gives 7.8.
        Assert.Equal(span.magnitude * 0.2f * 0.39f, wire.localScale.z, 2);
        // LiftWire04 must carry exactly the same scale as LiftWire01.
        Assert.Equal(wire.localScale, lift.transform.FindChild("LiftWire04").localScale);

        Terrain west = GameObject.Find("Terrain").GetComponent<Terrain>();
        Terrain east = GameObject.Find("TerrainEast").GetComponent<Terrain>();
        // Neighbour links run both ways, and the west tile has no left neighbour.
        Assert.Same(east, west.rightNeighbor);
        Assert.Same(west, east.leftNeighbor);
        Assert.Null(west.leftNeighbor);
        // At the rider's position the dominant layer is 1, and a texture mix is returned at all.
        Assert.Equal(1, TerrainManager.GetMainTexture(Player.SC.transform.position));
        Assert.NotNull(TerrainManager.GetTextureMix(Player.SC.transform.position));
        // Dirt painted in the tile's first and last cells: read on the tile's far side, not before its corner.
        west.terrainData.SetAlphamaps(0, 0, new float[,,] { { { 1, 0 } } });
        // Cell 15 is the tile's last cell, so the alphamap here is 16 cells wide; each write gives
        // layer 0 weight 1 and layer 1 weight 0.
        west.terrainData.SetAlphamaps(15, 15, new float[,,] { { { 1, 0 } } });
        Vector3 corner = west.transform.position + new Vector3(0, 300, 0);
        Assert.Equal(0, TerrainManager.GetMainTexture(corner + new Vector3(990, 0, 990)));
        // A point 100 units before the corner must not be clamped onto the painted first cell, so
        // it still reports layer 1.
        Assert.Equal(1, TerrainManager.GetMainTexture(corner + new Vector3(-100, 0, -100)));
        // Layer 0 gives a ground control of exactly 0.3.
        Assert.Equal(0.3f, TerrainManager.GetGroundControl(0));
        // The ground under the end zone's trigger is the slope.
        Assert.Equal(Scenes.SurfaceY(270), TerrainManager.GetGroundPoint(new Vector3(0, 0, 270)).Value.y, 2);

        Gauge gauge = GameObject.Find("JumpGauge").GetComponent<Gauge>();
        GUITexture meter = gauge.transform.FindChild("GaugeMeter").GetComponent<GUITexture>();
        // The meter starts at zero width, and a single SetGauge(1) grows it only partway, to
        // between 1 and 50 pixels.
        Assert.Equal(0, meter.pixelInset.width);
        gauge.SetGauge(1);
        Assert.InRange(meter.pixelInset.width, 1, 50);
        // Fifty more calls with the same target settle the width at exactly 99.
        for (int i = 0; i < 50; i++) gauge.SetGauge(1);
        Assert.Equal(99, meter.pixelInset.width);
    }

    [Fact]
    public void LoaderOpensTheDropPointsMountainOnceForTheStateManager()
    {
        World.Start("MainMenu");
        Engine.RunFrames(2);
        Loader loader = Loader.Instance;
        // The drop point comes from MapManager, and two frames later the main scene is the loaded
        // level.
        loader.LoadFreeRide(MapManager.Instance.GetPointByID("TopSpawn"));
        Engine.RunFrames(2);
        Assert.Equal(Game.MainScene, Application.loadedLevelName);
        // The rider taken right after loading must survive 20 more frames while the Loader itself
        // is destroyed.
        SnowboardController rider = Player.SC;
        Engine.RunFrames(20);
        Assert.True(rider);
        Assert.False(loader);
    }

    [Fact]
    public void MountainLoadedAgainKeepsTheLiveHUDAndIconsAndTheRiderResetsToItsStart()
    {
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        GameHUD hud = GameHUD.Instance;
        // A second GameHUD is added, yet after two frames Instance is still the first one.
        new GameObject("SecondHUD").AddComponent<GameHUD>();
        Engine.RunFrames(2);
        Assert.Same(hud, GameHUD.Instance);

        // Reloading the main scene must leave an IconFactory instance alive.
        SceneManager.LoadScene(Game.MainScene);
        Engine.RunFrames(2);
        Assert.True(IconFactory.Instance);
        // A reset before any drop point is chosen puts the rider back as the scene placed it.
        Quaternion placed = Player.SC.transform.rotation;
        // The rotation is compared for exact equality after a reset sent directly as an event.
        GameEvents.SendEvent(GameEventType.OnResetScene);
        Assert.Equal(placed, Player.SC.transform.rotation);
    }

    [Fact]
    public void RiderPushesBodiesAndTheBoardKeepsItsRails()
    {
        World.Start(Game.MainScene);
        Engine.RunFrames(2);
        GameObject crate = new GameObject("Crate");
        crate.AddComponent<BoxCollider>();
        Rigidbody body = crate.AddComponent<Rigidbody>();
        Player.SC.Speed = 20;
        // With Speed at 20, a forward hit must give the crate a velocity of exactly half of
        // MaxPushSpeed along z.
        Player.SC.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = crate.collider, moveDirection = Vector3.forward });
        Assert.Equal(new Vector3(0, 0, 0.5f * Player.SC.Move.MaxPushSpeed), body.velocity);
        // The velocity is zeroed so the next check sees only the second hit's effect.
        body.velocity = Vector3.zero;
        // A hit moving straight down must leave the body still.
        Player.SC.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = crate.collider, moveDirection = Vector3.down });
        Assert.Equal(Vector3.zero, body.velocity);

        Board board = GameObject.Find("Player/Snowboarder2/Snowboard").GetComponent<Board>();
        GameObject rail = new GameObject("Rail");
        // The rail is tagged Rail before the trigger messages are sent.
        rail.tag = "Rail";
        BoxCollider railCollider = rail.AddComponent<BoxCollider>();
        // Trigger enter puts the rail's GameObject into ActiveRails, and trigger exit takes it out
        // again, leaving the list empty.
        board.SendMessage("OnTriggerEnter", railCollider);
        Assert.Equal(new[] { rail }, board.ActiveRails.ToArray());
        board.SendMessage("OnTriggerExit", railCollider);
        Assert.Empty(board.ActiveRails);
    }
}
