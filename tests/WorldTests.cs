/*
 * World-generation tests run each generator's LoadWorld, either directly or through the scene
 * managers. They check the tile grid, the objects rendered under tileParent, exits and camera
 * framing. GridProbe exposes the entrance and exit rooms, and largestCave flood-fills a wall map
 * to find its biggest four-connected floor region, which is how cave mode is checked. rendered
 * filters the children of tileParent by name prefix. One test writes a room file and another
 * redirects Console output, and both restore what they changed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : SceneTest
{
    /// <summary>
    /// A subclass can read the entrance and exit fields, so it republishes them for the assertions.
    /// </summary>
    class GridProbe : GridGeneration
    {
        public Room entranceRoom { get { return entrance; } }
        public Room exitRoom { get { return exit; } }
    }

    static GameObject[] exits() { return Engine.sceneObjects.Where(o => o.GetComponent<Exit>() != null).ToArray(); }

    static GameObject[] rendered(string kind)
    {
        // Depends on a scene object named "tileParent" that holds every rendered tile. Prefixes
        // such as "Ground" and "Tree" select the kind of tile.
        Transform tileParent = GameObject.Find("tileParent").transform;
        return Enumerable.Range(0, tileParent.childCount).Select(i => tileParent.GetChild(i).gameObject).Where(o => o.name.StartsWith(kind)).ToArray();
    }

    /// <summary>
    /// With 20-tile rooms on a 100-by-100 map, room indices run from 0 to 4, so % 4 == 0 picks an
    /// outer row or column.
    /// </summary>
    static bool onEdge(Room room) { return room.position.x % 4 == 0 || room.position.y % 4 == 0; }

    [Fact]
    public void gridWorldRoutesEntranceToExitAndPlacesOneExitOnItsFloor()
    {
        GameObject player = tagged("Player", "Player");
        GridProbe grid = new GameObject("World").AddComponent<GridProbe>();
        bool reloaded = false;
        // attempts is reset before each of the six loads. The test passes only if at least one
        // load needed more than one attempt.
        for (int load = 0; load < 6; load++)
        {
            grid.attempts = 0;
            grid.LoadWorld();
            reloaded |= grid.attempts > 1;
            Assert.NotSame(grid.entranceRoom, grid.exitRoom);
            Assert.True(onEdge(grid.entranceRoom) && onEdge(grid.exitRoom));
            Assert.True(grid.pathNumber >= GameData.MINIMUM_PASSAGEWAYS);
            Assert.Equal(grid.pathNumber, grid.path.Count);
            Assert.Equal((Vector3)grid.entranceRoom.vectorCenter, player.transform.position);

            GameObject exit = Assert.Single(exits());
            Coordinate at = exit.GetComponent<Exit>().exitCoordinates;
            Assert.False(grid.tiles[at.x, at.y].isWall);
            // Dividing the exit's tile coordinates by the room size, 20, gives its room index,
            // which must be the exit room.
            Assert.Equal((grid.exitRoom.position.x, grid.exitRoom.position.y), (at.x / 20, at.y / 20));
            Assert.Equal(new Vector3(at.x, at.y, 0), exit.transform.position);
            Assert.True(exit.GetComponent<BoxCollider2D>().isTrigger);
            Assert.Equal("Exit", exit.tag);

            Assert.Equal(10000, rendered("Ground").Length);
            // Every grid cell gets ground, so there are 10000 ground tiles, and each wall cell
            // gets exactly one tree.
            Assert.Equal(grid.tiles.Cast<Tile>().Count(t => t.isWall), rendered("Tree").Length);
        }
        Assert.True(reloaded);
    }

    [Fact]
    public void roomFileRowsReadBottomUpWithFloorRandomUnchangedAndWall()
    {
        string[] rows = Enumerable.Repeat(new string('#', 20), 20).ToArray();
        rows[0] = new string('.', 20);
        rows[1] = new string('-', 20);
        rows[2] = new string(' ', 20);
        // A line break after the last row, as editors often leave, reads the same.
        foreach (string end in new[] { "", "\r\n" })
        {
            // The preset walls make each symbol's effect visible: y = 19 starts as wall, so '.'
            // must clear it, and y = 17 alternates by x, so ' ' must leave it alone.
            Tile[,] tiles = new Tile[20, 20];
            for (int x = 0; x < 20; x++)
                for (int y = 0; y < 20; y++)
                    tiles[x, y] = new Tile(new Coordinate(x, y), y == 19 || (y == 17 && x % 2 == 1));
            // The first text row maps to y = 19 and later rows go downward, so rows 0, 1 and 2
            // land on y = 19, 18 and 17.
            RoomBuilder.buildRoom(tiles, new Room(new TextAsset(string.Join("\r\n", rows) + end), new Coordinate(0, 0), 0));

            IEnumerable<Tile> row(int y) { return Enumerable.Range(0, 20).Select(x => tiles[x, y]); }
            Assert.All(row(19), t => Assert.False(t.isWall));
            // '-' picks each tile at random, so a row of 20 is expected to contain both walls and
            // floor.
            Assert.Contains(row(18), t => t.isWall);
            Assert.Contains(row(18), t => !t.isWall);
            Assert.All(row(17), t => Assert.Equal(t.x % 2 == 1, t.isWall));
            Assert.All(Enumerable.Range(0, 17).SelectMany(row), t => Assert.True(t.isWall));
        }
    }

    static bool[,] walls(WorldGenerator world)
    {
        // Copies the wall flags by each tile's own coordinates, not by the order in which the
        // tiles are enumerated.
        bool[,] walls = new bool[world.width, world.height];
        foreach (Tile tile in world.tiles) walls[tile.x, tile.y] = tile.isWall;
        return walls;
    }

    static HashSet<(int, int)> largestCave(bool[,] walls)
    {
        HashSet<(int, int)> seen = new HashSet<(int, int)>(), largest = new HashSet<(int, int)>();
        for (int x = 0; x < walls.GetLength(0); x++)
            for (int y = 0; y < walls.GetLength(1); y++)
            {
                // A cell joins seen the first time it is popped as floor, so each floor cell
                // belongs to exactly one cave. Only a strictly larger cave replaces the current
                // largest, so ties keep the first one found.
                if (walls[x, y] || seen.Contains((x, y))) continue;
                HashSet<(int, int)> cave = new HashSet<(int, int)>();
                Stack<(int, int)> open = new Stack<(int, int)>(new[] { (x, y) });
                while (open.Count > 0)
                {
                    (int cx, int cy) = open.Pop();
                    if (walls[cx, cy] || !seen.Add((cx, cy))) continue;
                    cave.Add((cx, cy));
                    foreach ((int nx, int ny) in new[] { (cx + 1, cy), (cx - 1, cy), (cx, cy + 1), (cx, cy - 1) }) open.Push((nx, ny));
                }
                if (cave.Count > largest.Count) largest = cave;
            }
        return largest;
    }

    [Fact]
    public void marchingSquaresCaveModeKeepsTheLargestCaveOfTheSmoothedMap()
    {
        MarchingSquaresGenerator open = new GameObject("Open").AddComponent<MarchingSquaresGenerator>();
        // The open run keeps every floor region, and its smoothed map is the reference for cave
        // mode.
        open.LoadWorld(40, 30, 3, 0.01f, false);
        bool[,] smoothed = walls(open);

        UnityEngine.Random.InitState(7);
        MarchingSquaresGenerator cave = new GameObject("Cave").AddComponent<MarchingSquaresGenerator>();
        cave.LoadWorld(40, 30, 3, 0.01f, true);
        HashSet<(int, int)> largest = largestCave(smoothed);
        // The largest cave has at least 13 cells and is smaller than the total floor, so the map
        // had more than one region and the trimming can be seen.
        Assert.InRange(largest.Count, 13, smoothed.Cast<bool>().Count(w => !w) - 1);
        // In cave mode a tile is floor exactly when it lies in the reference map's largest cave.
        Assert.All(cave.tiles.Cast<Tile>(), t => Assert.Equal(!largest.Contains((t.x, t.y)), t.isWall));
    }

    [Fact]
    public void marchingSquaresRetriesUntilCoveredLoweringAnUnreachableCoverage()
    {
        MarchingSquaresGenerator generator = new GameObject("World").AddComponent<MarchingSquaresGenerator>();
        // The requested coverage of 0.9 is not reached on this map. The generator lowers
        // minimumWorldCoverage and retries until the floor fraction, out of 900 cells, meets the
        // lowered value.
        generator.LoadWorld(30, 30, 2, 0.9f, false);
        float floor = generator.tiles.Cast<Tile>().Count(t => !t.isWall) / 900f;
        Assert.True(generator.minimumWorldCoverage < 0.9f);
        Assert.True(floor >= generator.minimumWorldCoverage);
        Assert.Equal(30 * 30, rendered("Ground").Length);
    }

    [Fact]
    public void recursiveExpansionCarvesFromEightyPercentOfTheMap()
    {
        RecursiveExpansion generator = new GameObject("World").AddComponent<RecursiveExpansion>();
        generator.LoadWorld(50, 40, 1);
        // With one level of recursion, the only floor is the 3-by-3 block around (40, 32), which
        // is 80% of width 50 and height 40.
        Assert.All(generator.tiles.Cast<Tile>(), t => Assert.Equal(Math.Abs(t.x - 40) > 1 || Math.Abs(t.y - 32) > 1, t.isWall));
    }

    /// <summary>
    /// The sliders are attached in argument order under an object both named and tagged after the
    /// panel. The generators read their settings from them in that order.
    /// </summary>
    static void panel(string tag, params float[] sliders)
    {
        GameObject options = tagged(tag, tag);
        foreach (float value in sliders)
        {
            GameObject slider = new GameObject("slider");
            slider.transform.SetParent(options.transform);
            slider.AddComponent<Slider>().value = value;
        }
    }

    [Fact]
    public void worldBuildScreenFeedsThePickedGeneratorAndShowsItsPanelAlone()
    {
        Camera camera = tagged("Main Camera", "Camera").AddComponent<Camera>();
        Dropdown dropdown = tagged("Dropdown", "Dropdown").AddComponent<Dropdown>();
        panel("Spelunky-Style-Dropdown");
        panel("Marching-Squares-Dropdown", 40, 30, 3, 0.3f);
        GameObject.Find("Marching-Squares-Dropdown").AddComponent<Toggle>().isOn = true;
        panel("Recursive-Expansion-Dropdown", 30, 20, 1);
        tagged("Player", "Player");
        ProjectManager manager = new GameObject("ProjectManager").AddComponent<ProjectManager>();
        void shows(string panelTag, Vector3 at, float size)
        {
            foreach (string tag in new[] { "Spelunky-Style-Dropdown", "Marching-Squares-Dropdown", "Recursive-Expansion-Dropdown" })
                Assert.Equal(tag == panelTag, GameObject.FindGameObjectWithTag(tag) != null);
            Assert.Equal(at, camera.transform.position);
            Assert.Equal(size, camera.orthographicSize);
            // Only one WorldGenerator is present, so switching generators leaves no earlier
            // generator on the manager.
            Assert.Single(manager.GetComponents<WorldGenerator>());
        }
        shows("Spelunky-Style-Dropdown", new Vector3(50, 50, -10), 50);
        Assert.Single(exits());

        dropdown.value = 1;
        frames(1);
        MarchingSquaresGenerator marching = manager.GetComponent<MarchingSquaresGenerator>();
        Assert.Equal((40, 30, 3, 0.3f), (marching.width, marching.height, marching.smoothMultiplier, marching.minimumWorldCoverage));
        Assert.Equal(marching.tiles.Cast<Tile>().Count(t => !t.isWall), largestCave(walls(marching)).Count);
        // The camera centres on the map and its orthographic size is half the map height: 40 by 30
        // gives (20, 15) with size 15.
        shows("Marching-Squares-Dropdown", new Vector3(20, 15, -10), 15);
        Assert.Empty(exits());

        dropdown.value = 2;
        frames(1);
        RecursiveExpansion recursive = manager.GetComponent<RecursiveExpansion>();
        Assert.Equal((30, 20, 1), (recursive.width, recursive.height, recursive.maxRecursion));
        shows("Recursive-Expansion-Dropdown", new Vector3(15, 10, -10), 10);

        // generateNew replaces the generator with a fresh instance that keeps the same panel and
        // framing.
        manager.generateNew();
        frames(1);
        Assert.NotSame(recursive, manager.GetComponent<RecursiveExpansion>());
        shows("Recursive-Expansion-Dropdown", new Vector3(15, 10, -10), 10);
    }

    [Fact]
    public void levelTestScreenShowsTheRoomAloneOrFallsBackAndJumpSwitches()
    {
        string room = Path.Combine(AppContext.BaseDirectory, "Resources/WorldBuilder/Grid/LevelTesting/LevelToTest.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(room));
        // The room has walls on its border around an 18-by-18 floor.
        string[] rows = Enumerable.Repeat("#" + new string('.', 18) + "#", 20).ToArray();
        rows[0] = rows[19] = new string('#', 20);
        File.WriteAllText(room, string.Join("\r\n", rows));
        try
        {
            GameObject main = new GameObject("Main Camera");
            Camera camera = main.AddComponent<Camera>();
            main.AddComponent<LevelTestSceneManager>();
            void single()
            {
                HashSet<(int, int)> trees = new HashSet<(int, int)>(rendered("Tree").Select(t => ((int)t.transform.position.x, (int)t.transform.position.y)));
                // Only the room's floor is open on the 100-by-100 map. (21, 1) and (38, 18) are
                // opposite corners of that floor.
                Assert.Equal(10000 - 18 * 18, trees.Count);
                Assert.DoesNotContain((21, 1), trees);
                Assert.DoesNotContain((38, 18), trees);
                Assert.Empty(exits());
            }
            frames(1);
            single();
            // Space switches to a full grid world with an exit and frames the whole map. A second
            // Space switches back to the single room.
            frames(1, KeyCode.Space);
            frames(1);
            Assert.Single(exits());
            Assert.Equal((new Vector3(50, 50, -10), 50f), (main.transform.position, camera.orthographicSize));
            frames(1, KeyCode.Space);
            frames(1);
            single();
            Assert.Equal((new Vector3(27.5f, 9.5f, -10), 10f), (main.transform.position, camera.orthographicSize));

            // Without the room file, and with the scene cleared, the manager falls back to a full
            // world: it has an exit and fewer trees than the single room leaves.
            File.Delete(room);
            Engine.clear();
            new GameObject("Main Camera").AddComponent<LevelTestSceneManager>();
            frames(1);
            Assert.Single(exits());
            Assert.True(rendered("Tree").Length < 10000 - 18 * 18);
        }
        finally
        {
            File.Delete(room);
        }
    }

    [Fact]
    public void batchTesterLogsTheAveragesOfItsRuns()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured to read the log, and the finally block restores the original
        // writer even if the run throws.
        Console.SetOut(log);
        try
        {
            new GameObject("GameManager").AddComponent<GameManager>().times_to_test = 2;
            frames(4);
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] lines = log.ToString().Split('\n').Select(l => l.Trim()).ToArray();
        // Each log line has the form "Average <name>: <value>" and is parsed after the separator.
        float average(string name) { return float.Parse(lines.Single(l => l.StartsWith("Average " + name + ": ")).Split(": ")[1]); }
        Assert.Single(lines, "Testing complete!");
        Assert.True(average("attempts") >= 1);
        Assert.True(average("paths") >= GameData.MINIMUM_PASSAGEWAYS);
        // Each run takes one frame, so the average time is 1/60 s.
        Assert.Equal(1 / 60f, average("time"), 5);
    }
}
