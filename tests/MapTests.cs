/*
 * Covers sector waves and zone damage, travel between locations and rooms, the full map and the
 * mini map, the compass and the camera framing in the Battle scene. Start loads the scene, sets a
 * birthTime of 1e9 on every non-player character and runs 5.5 s, past the input lock. WalkTo
 * steers the player with short holds of Left or Right until it reaches its target, and gives up
 * after 2000 holds. The remaining helpers read the controller singleton, its sector list and the
 * first object found of a type, and Count tallies the sectors in one state.
 */
using System.Linq;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Waves and the zone, travel, the map, compass and camera.</summary>
public class MapTests
{
    static Controller.Game Game => Controller.Game.Instance;
    static System.Collections.Generic.List<Sector> Sectors => Game.GameModel.Map.Sectors;
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static int Count(Sector.State state) => Sectors.Count(s => s.state == state);

    /// <summary>Battle with the bots held still, past the 5 s in which input is ignored.</summary>
    static Model.Character Start()
    {
        Play.Load("Battle");
        foreach (var c in Game.GameModel.Characters.Where(c => !c.isPlayer)) c.birthTime = 1e9f;
        Engine.Run(5.5f);
        return Game.Player();
    }

    /// <summary>Short holds of Left or Right until the player is at the target (0: the west edge).</summary>
    static void WalkTo(Model.Character p, float target)
    {
        // Each hold lasts 0.05 s, and its direction is chosen again from the current position. For
        // target 0 the walk ends only when the position is no longer above 0. Otherwise it ends
        // within 0.05 of the target.
        for (var i = 0; i < 2000 && (target > 0 ? Mathf.Abs(p.position - target) > 0.05f : p.position > 0); i++)
            Program.Command($"hold {(p.position > target ? "Left" : "Right")} 0.05");
    }

    static void AssertViewsMatchModel(Model.Character p)
    {
        // Counts only the models that share the player's sector and location. Their number must
        // equal the number of character views loaded.
        var models = Game.GameModel.Characters.Where(c => c.sector == p.sector && c.location == p.location);
        Assert.Equal(models.Count(), Object.FindObjectsOfType<View.Character>().Length);
    }

    [Fact]
    public void WavesCloseWarnedSectorsAndTheZoneHurts()
    {
        var p = Start();
        // The timer and zone texts are read once, and the same objects are checked throughout the
        // test.
        var timer = Find<UI.WaveTimer>().Text;
        var zone = Find<UI.ZoneWarning>().Text;
        var hits = 0;
        // hits counts player-event notices. The last assertion expects one notice for every 5 hp
        // lost.
        Find<UI.PlayerEventWatcher>().OnEvent.AddListener(() => hits++);
        // At 90 s the timer reads 0:24 in red, the zone warning is fully transparent, and all 16
        // sectors are still open.
        Engine.Run(90);
        Assert.Equal("0:24", timer.text);
        Assert.Equal(Color.red, timer.color);
        Assert.Equal(0, zone.color.a);
        Assert.Equal(16, Count(Sector.State.Open));

        // After 26 s more, the first wave warns sectorsToCloseByWave[0] sectors and the timer
        // turns white.
        Engine.Run(26);
        var warned = Sectors.Where(s => s.state == Sector.State.Warning).ToList();
        Assert.Equal(Game.sectorsToCloseByWave[0], warned.Count);
        Assert.Equal(Color.white, timer.color);
        p.ChangeSector(warned[0].id);
        // Ten frame samples of the warning's alpha must differ by more than 0.3 while the player
        // stands in a warned sector.
        var alphas = Enumerable.Range(0, 10).Select(_ => { Engine.Frame(); return zone.color.a; }).ToList();
        Assert.True(alphas.Max() - alphas.Min() > 0.3f);

        // After 125 s more, the warned sectors are closed, the next wave warns
        // sectorsToCloseByWave[1] sectors, and the player has 50 to 90 hp. At 80 hp, for example,
        // (100 - 80) / 5 = 4 notices are expected.
        Engine.Run(125);
        Assert.All(warned, s => Assert.Equal(Sector.State.Closed, s.state));
        Assert.Equal(Game.sectorsToCloseByWave[1], Count(Sector.State.Warning));
        Assert.InRange(p.hp, 50, 90);
        Assert.Equal((100 - p.hp) / 5, hits);
    }

    [Fact]
    public void ClosingKeepsOneSectorOpenAndZoneSparesTheSafe()
    {
        var p = Start();
        var location = Game.locationController;
        // With only sectors 0 and 1 open, one Close warns one of them. A second Close closes it,
        // leaving one open and none warned.
        Sectors.Where(s => s.id > 1).ToList().ForEach(s => s.state = Sector.State.Closed);
        location.Close();
        Assert.Equal(1, Count(Sector.State.Warning));
        location.Close();
        Assert.Equal(1, Count(Sector.State.Open));
        Assert.Equal(0, Count(Sector.State.Warning));

        // Waves past the end of sectorsToCloseByWave warn nothing.
        Sectors.ForEach(s => s.state = Sector.State.Open);
        // A wave equal to the array's length is one past its last entry.
        location.wave = Game.sectorsToCloseByWave.Length;
        location.Close();
        Assert.Equal(16, Count(Sector.State.Open));

        // Sectors is indexed here by the player's sector number.
        var sector = Sectors[p.sector];
        // Damage spares a warned sector and takes 5 hp in a closed one. Right after ChangeSector,
        // even to the same sector and position, the player takes no damage.
        sector.state = Sector.State.Warning;
        location.Damage();
        Assert.Equal(100, p.hp);
        sector.state = Sector.State.Closed;
        location.Damage();
        Assert.Equal(95, p.hp);
        p.ChangeSector(p.sector, p.position);
        location.Damage();
        Assert.Equal(95, p.hp);
    }

    [Fact]
    public void TravelGoesIntoARoomAndBackThenToTheNeighbour()
    {
        var p = Start();
        var button = Find<UI.LocationChangeButton>().Button;
        // Near 0.25 the travel button shows, and Travel moves the player into room location 1.
        WalkTo(p, 0.25f);
        Assert.True(button.activeSelf);
        var outside = p.position;
        Program.Command("click Travel");
        Engine.Run(1);
        Assert.Equal(1, p.location);
        Assert.Equal("Room", View.Location.Instance.loadedLocationName);
        // The room holds 1 to 5 lootboxes, and each one has a view.
        var boxes = Game.GameModel.lootboxes.Count(b => b.sector == 15 && b.location == 1);
        Assert.InRange(boxes, 1, 5);
        Assert.Equal(boxes, Object.FindObjectsOfType<View.Lootbox>().Length);
        AssertViewsMatchModel(p);

        // Travelling back out restores the exact outdoor position.
        Program.Command("click Travel");
        Engine.Run(1);
        Assert.Equal(0, p.location);
        Assert.Equal(outside, p.position);

        WalkTo(p, 0);
        Assert.True(button.activeSelf);
        // Back from the room, the compass arrow follows the player to the west label.
        Assert.Equal(-60, Find<Compas>().Arrow.rectTransform.anchoredPosition.x);
        // From the west edge, Travel goes to sector 14 at about 0.997 (638 / 640), and the button
        // is shown again there.
        Program.Command("click Travel");
        Engine.Run(1);
        Assert.Equal(14, p.sector);
        Assert.Equal("Location_14", View.Location.Instance.loadedLocationName);
        Assert.Equal(638f / 640, p.position, 3);
        Assert.True(button.activeSelf);
        AssertViewsMatchModel(p);
        // The player is still invulnerable 1 s after arriving and no longer 2 s later.
        Assert.True(p.isInvulnarable());
        Engine.Run(2);
        Assert.False(p.isInvulnarable());
    }

    [Fact]
    public void TravelButtonNeedsSectorExitsEightTimesCloserThanRooms()
    {
        var p = Start();
        var button = Find<UI.LocationChangeButton>().Button;
        // The button reads the view, which the first change has moved.
        void Stand(float x) { p.position = x / 395; p.Changed(); p.Changed(); }
        // Each offset probes the button's reach: 30 from 98.75 shows it, while from 2 an offset of
        // 10 hides it and 4 shows it.
        Stand(98.75f + 30);
        Assert.True(button.activeSelf);
        Stand(2 + 10);
        Assert.False(button.activeSelf);
        Stand(2 + 4);
        Assert.True(button.activeSelf);
    }

    [Fact]
    public void SignsGoLeftCentreRightOrToTheirSector()
    {
        var p = Start();
        var button = Find<UI.LocationChangeButton>().Button;
        WalkTo(p, 0);
        Assert.True(button.activeSelf);
        // GoWest from the west edge lands in sector 14 at 0.95, and the button is hidden there.
        Program.Command("click GoWest");
        Engine.Run(1);
        Assert.Equal(14, p.sector);
        Assert.Equal(0.95f, p.position);
        // The button follows the new place, not the exit left behind.
        Assert.False(button.activeSelf);

        // A bare LocationLink is driven by its type alone. Center goes to sector 10 and then back
        // to 14, both at 0.5. Right goes from 14 to 15 at 0.05 and stays there when used again.
        // Concrete uses its own LocationId and Position. Left from sector 4 at 0.3 leaves the
        // player where it is.
        var link = new GameObject("Sign").AddComponent<View.LocationLink>();
        void Go(View.LocationLink.Type type, int sector, float position)
        {
            link.type = type;
            link.Go();
            Engine.Run(1);
            Assert.Equal(sector, p.sector);
            Assert.Equal(position, p.position);
        }
        Go(View.LocationLink.Type.Center, 10, 0.5f);
        Go(View.LocationLink.Type.Center, 14, 0.5f);
        Go(View.LocationLink.Type.Right, 15, 0.05f);
        Go(View.LocationLink.Type.Right, 15, 0.05f);
        link.LocationId = 4;
        link.Position = 0.3f;
        Go(View.LocationLink.Type.Concrete, 4, 0.3f);
        Go(View.LocationLink.Type.Left, 4, 0.3f);
    }

    [Fact]
    public void RoomGetsLootOnceAndOpponentsOnlyWhenEmpty()
    {
        var p = Start();
        var g = Game.GameModel;
        // Counts the lootboxes in room 1 of the player's current sector.
        int Boxes() => g.lootboxes.Count(b => b.sector == p.sector && b.location == 1);
        var bot = g.CharactersAlive.Last();
        bot.sector = p.sector;
        bot.location = 1;
        // The first entry adds 5 boxes and, because the bot is already in the room, no other
        // opponents. After the bot leaves, entering again adds no boxes.
        p.ChangeRoom(1);
        Assert.Equal(5, Boxes());
        Assert.Equal(new[] {bot}, g.CharactersAlive.Where(c => c != p && c.sector == p.sector && c.location == 1));
        p.ChangeRoom(0);
        bot.location = 0;
        p.ChangeRoom(1);
        Assert.Equal(5, Boxes());
    }

    [Fact]
    public void MapShowsSectorsAndATapMovesThePlayer()
    {
        var p = Start();
        // ToggleMap opens the full map. Its 16 cells follow sector id order, and sector 15's
        // current marker is white while the others are clear.
        Program.Command("click ToggleMap");
        var map = Object.FindObjectsOfType<Map>().Single(m => !m.isMiniMap);
        Assert.Equal(Enumerable.Range(0, 16), map.cells.Select(c => c.Sector.id));
        Assert.Equal(Color.white, map.cells[15].current.color);
        Assert.Equal(Color.clear, map.cells[14].current.color);
        // One frame after the states change, a closed cell shows its closedBG sprite, a warned
        // cell its warningBG, and an open cell a clear background.
        Sectors[0].state = Sector.State.Closed;
        Sectors[1].state = Sector.State.Warning;
        Engine.Frame();
        Assert.Same(map.cells[0].closedBG, map.cells[0].bg.sprite);
        Assert.Equal(Color.white, map.cells[0].bg.color);
        Assert.Same(map.cells[1].warningBG, map.cells[1].bg.sprite);
        Assert.Equal(Color.clear, map.cells[2].bg.color);
        // The pointer is lerped between the left and top waypoints by the player's position, so
        // 0.5 puts it halfway between them.
        var cell = map.cells[15];
        Assert.Equal(Vector2.Lerp(cell.wayPointLeft.anchoredPosition, cell.wayPointTop.anchoredPosition, p.position),
            cell.Pointer.anchoredPosition);

        // Tapping cell 10 moves the player there within 1 s, moves the white marker, and shifts
        // the mini map content to (-90, 90).
        map.cells[10].OnPointerClick(null);
        Engine.Run(1);
        Assert.Equal(10, p.sector);
        Assert.Equal(Color.white, map.cells[10].current.color);
        Assert.Equal(Color.clear, map.cells[15].current.color);
        Assert.Equal(new Vector2(-90, 90), Find<UI.MiniMap>().Content.anchoredPosition);
    }

    [Fact]
    public void PointerSplitsThreeExitsInHalvesAndMiniMapIgnoresTaps()
    {
        var p = Start();
        // A tap on a mini map cell does nothing: the player stays in sector 15.
        Object.FindObjectsOfType<Map>().Single(m => m.isMiniMap).cells[0].OnPointerClick(null);
        Engine.Run(1);
        Assert.Equal(15, p.sector);

        Program.Command("click ToggleMap");
        // In sector 14 at 0.75, the pointer of cell 14 sits at (5, 5).
        p.ChangeSector(14, 0.75f);
        Engine.Run(1);
        var cell = Object.FindObjectsOfType<Map>().Single(m => !m.isMiniMap).cells[14];
        Assert.Equal(new Vector2(5, 5), cell.Pointer.anchoredPosition);
    }

    [Fact]
    public void CompassLabelsExitsAndCamerasFollowTheLocation()
    {
        var p = Start();
        var compas = Find<Compas>();
        var arrow = compas.Arrow.rectTransform;
        string Labels() => string.Join("", compas.Texts.Where(t => t.gameObject.activeSelf).Select(t => t.text));
        // In sector 15 the compass shows W and N, and the two world-side texts read West and East.
        Assert.Equal("WN", Labels());
        Assert.Equal(new[] {"West", "East"}, Object.FindObjectsOfType<UI.WorldSide>().Select(s => s.Text.text));
        p.position = 0.25f;
        p.Changed();
        Engine.Frame();
        // At 0.25 the arrow sits at -60 + 120 × 96.75 / 195.5, about -0.61.
        Assert.Equal(-60 + 120 * 96.75f / 195.5f, arrow.anchoredPosition.x, 2);

        var camera = Camera.main;
        // The main camera's size is 180 and the other camera's is twice that. The canvas renders
        // through the main camera.
        Assert.Equal(180, camera.orthographicSize);
        Assert.Equal(360, Object.FindObjectsOfType<Camera>().Single(c => c != camera).orthographicSize);
        Assert.Same(camera, Find<Canvas>().worldCamera);
        // With dumping set to 1, a single frame brings the camera to x 75.
        camera.GetComponent<View.MainCamera>().dumping = 1;
        Engine.Frame();
        Assert.Equal(395 - 320, camera.transform.position.x, 2);

        // In sector 14 an E label is added, and the arrow moves to -60 + 60 × 158 / 318, about
        // -30.19.
        p.ChangeSector(14, 0.25f);
        Engine.Run(1);
        Assert.Equal("WNE", Labels());
        Assert.Equal(-60 + 60 * 158f / 318, arrow.anchoredPosition.x, 2);

        // With targetWidth 256, the camera x is 170 when the player faces right and 150 when it
        // faces left, 10 either side of 160. At position 0.95 it stops at 512.
        camera.GetComponent<ScaleWidthCamera>().targetWidth = 256;
        Engine.Run(0.1f);
        Assert.Equal(160 + 10, camera.transform.position.x, 2);
        p.SetDirection(Vector3.left);
        Engine.Frame();
        Assert.Equal(160 - 10, camera.transform.position.x, 2);
        p.position = 0.95f;
        p.Changed();
        Engine.Frame();
        Assert.Equal(640 - 128, camera.transform.position.x, 2);
    }
}
