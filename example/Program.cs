// The example: it does the host's part for the game's scripts on the stand-in for Unity. It builds
// the scene named on the command line in code, registers the scenes for SceneManager.LoadScene, then
// reads standard input a line a step and prints the screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Read only by buildBatchTestScene when the scene is built, so Main must set it from args[1]
    /// before that scene loads; it stays 3 when no count is given.
    /// </summary>
    static int timesToTest = 3;

    public static int Main(string[] args)
    {
        // Registration has to come before LoadScene, because the end of the frame looks up the
        // builder by this exact name.
        SceneManager.registerScene("WorldBuildTestScene", buildWorldBuildTestScene);
        SceneManager.registerScene("LevelTestScene", buildLevelTestScene);
        SceneManager.registerScene("BatchTestScene", buildBatchTestScene);
        if (args.Length == 0 || !new[] { "WorldBuildTestScene", "LevelTestScene", "BatchTestScene" }.Contains(args[0]))
        {
            Console.Error.WriteLine("usage: Example WorldBuildTestScene | LevelTestScene | BatchTestScene [times_to_test] [--seed N]");
            return 2;
        }
        // A seed is looked for only after index 0, which always holds the scene name.
        int seedIndex = Array.IndexOf(args, "--seed");
        // Seeding before the scene is built means every Random call in the builders and in Awake
        // draws from the seeded generator, so a run can be repeated.
        if (seedIndex > 0) UnityEngine.Random.InitState(int.Parse(args[seedIndex + 1]));
        // The count is taken only when args[1] is not "--seed": "BatchTestScene 5 --seed 7" gives
        // seedIndex 2 and timesToTest 5, while "BatchTestScene --seed 7" gives seedIndex 1 and
        // keeps 3.
        if (args.Length > 1 && seedIndex != 1) timesToTest = int.Parse(args[1]);
        // LoadScene only records the name, so this frame runs on an empty scene and builds the
        // scene at its end; each AddComponent there runs Awake at once, and Start waits for the
        // first frame the input asks for.
        SceneManager.LoadScene(args[0]);
        Engine.runFrame();
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            // Any failure in a step, such as an unknown key or object name, is printed as "? line:
            // message" and reading goes on with the next line.
            try { step(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("? " + line + ": " + e.Message); }
        }
        // The screen is printed once more after standard input ends.
        show();
        return 0;
    }

    // "N KEY..." runs N frames holding the keys; "set NAME VALUE" sets a dropdown, slider or toggle;
    // "generate" presses the button that calls ProjectManager.generateNew; "show" prints the screen.
    static void step(string[] words)
    {
        // A blank line does nothing.
        if (words.Length == 0) return;
        if (int.TryParse(words[0], out int count))
        {
            // "Jump" becomes Space because Input.GetButtonDown("Jump") reads Space; other names
            // must match a KeyCode exactly. In "10 D Jump", both keys are held for 10 frames, and
            // GetKeyDown is true only in the first of them.
            KeyCode[] keys = words.Skip(1).Select(k => Enum.Parse<KeyCode>(k == "Jump" ? "Space" : k)).ToArray();
            // A count of zero or less runs no frames.
            for (int i = 0; i < count; i++) Engine.runFrame(keys);
        }
        else if (words[0] == "set")
        {
            // The search covers inactive objects too, and First throws when no object has the
            // name; Main prints that.
            GameObject ui = Engine.sceneObjects.First(o => o.name == words[1]);
            // Each kind is checked on its own, and the value is written straight into the field,
            // so no script is told of the change.
            if (ui.GetComponent<Dropdown>() != null) ui.GetComponent<Dropdown>().value = int.Parse(words[2]);
            if (ui.GetComponent<Slider>() != null) ui.GetComponent<Slider>().value = float.Parse(words[2]);
            if (ui.GetComponent<Toggle>() != null) ui.GetComponent<Toggle>().isOn = bool.Parse(words[2]);
        }
        else if (words[0] == "generate") Engine.sceneObjects.Select(o => o.GetComponent<ProjectManager>()).First(p => p != null).generateNew();
        else if (words[0] == "show") show();
        else throw new ArgumentException("unknown step");
    }

    /// <summary>
    /// A null parent leaves the object at the root; objects made here join the scene at once.
    /// </summary>
    static GameObject tagged(string name, string tag, Transform parent = null)
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        obj.transform.SetParent(parent);
        return obj;
    }

    static void slider(GameObject panel, string name, float value)
    {
        tagged(name, "Untagged", panel.transform).AddComponent<Slider>().value = value;
    }

    /// <summary>
    /// The engine treats the box as 1 by 1 around the position, and a trigger box sends trigger
    /// messages instead of collision ones.
    /// </summary>
    static GameObject body(string name, string tag, Vector3 position, bool trigger)
    {
        GameObject obj = tagged(name, tag);
        obj.transform.position = position;
        obj.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return obj;
    }

    /// <summary>
    /// Created at the parent's position and then parented, so it starts on top of the parent and
    /// moves with it.
    /// </summary>
    static GameObject child(string name, GameObject parent, bool trigger)
    {
        GameObject obj = body(name, "Untagged", parent.transform.position, trigger);
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    static void statChanges(GameObject owner)
    {
        for (int i = 0; i < 3; i++) owner.AddComponent<StatChanges>();
    }

    static void buildWorldBuildTestScene()
    {
        // Each AddComponent runs Awake immediately, so whatever a script's Awake looks up has to
        // be created before that script.
        tagged("GameController", "GameController").AddComponent<GameplayManager>();
        tagged("Main Camera", "Camera").AddComponent<Camera>();
        tagged("dropdown", "Dropdown").AddComponent<Dropdown>();
        tagged("Spelunky-Style-Options", "Spelunky-Style-Dropdown");
        GameObject marching = tagged("Marching-Squares-Options", "Marching-Squares-Dropdown");
        slider(marching, "ms-width", 80);
        slider(marching, "ms-height", 60);
        slider(marching, "ms-smoothing", 4);
        slider(marching, "ms-coverage", 0.4f);
        tagged("ms-cave", "Untagged", marching.transform).AddComponent<Toggle>().isOn = true;
        GameObject recursive = tagged("Recursive-Expansion-Options", "Recursive-Expansion-Dropdown");
        slider(recursive, "re-width", 100);
        slider(recursive, "re-height", 100);
        slider(recursive, "re-recursion", 40);

        // The player and all UI objects exist before ProjectManager is added below, so its Awake
        // can reach them.
        GameObject player = body("Player", "Player", new Vector3(0, 0, 0), false);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<PlayerController>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.speed = 1;
        movement.dodgeSpeed = 8;
        statChanges(player);
        GameObject strike = child("AttackHitbox", player, true);
        strike.AddComponent<SpriteRenderer>();
        strike.AddComponent<PlayerAttackHitbox>();
        GameObject shadow = tagged("Shadow", "Untagged", player.transform);
        shadow.AddComponent<SpriteRenderer>().sortingOrder = 20000;
        child("ShadowSorter", shadow, true).AddComponent<LayerSorter>();

        // Its Awake builds the first world and moves the player to the entrance.
        tagged("ProjectManager", "Untagged").AddComponent<ProjectManager>();

        // Read after ProjectManager's Awake has moved the player, so the enemies and the obstacle
        // are placed relative to the entrance.
        Vector3 start = player.transform.position;
        GameObject melee = body("MeleeEnemy", "Enemy", start + new Vector3(3, 0, 0), false);
        melee.AddComponent<CoreEnemyCharacteristics>();
        statChanges(melee);
        GameObject meleeHitbox = child("EnemyHitbox", melee, false);
        meleeHitbox.AddComponent<SpriteRenderer>();
        StatChanges poison = meleeHitbox.AddComponent<StatChanges>();
        // These fields are set before EnemyHitboxAttack is added, so its Awake already sees them.
        poison.iD = 0;
        poison.amountofSeconds = 5;
        poison.amountperSecond = -1;
        meleeHitbox.AddComponent<EnemyHitboxAttack>();

        GameObject ranged = body("RangedEnemy", "Enemy", start + new Vector3(-4, 0, 0), false);
        // Null when no file named Prefabs/Bullet with any extension lies under the Resources
        // folder beside the program.
        ranged.AddComponent<LongRangeEnemy>().bullet = Resources.Load<GameObject>("Prefabs/Bullet");
        statChanges(ranged);

        GameObject obstacle = body("Obstacle", "Obstacle", start + new Vector3(0, 3, 0), true);
        obstacle.AddComponent<SpriteRenderer>().sortingOrder = 500;
        obstacle.AddComponent<Obstacle>();

        hud("Health").AddComponent<DisplayHealthBar>();
        hud("Time").AddComponent<DisplayTime>();
        for (int i = 0; i < 3; i++) hud("StatTimer" + i).AddComponent<DisplayStatChangesTimer>().index = i;
        // Assigned after AddComponent, and so after StatDisplay's Awake; it is in place by Start.
        hud("Stats").AddComponent<StatDisplay>().myGameObject = player;
    }

    static GameObject hud(string name)
    {
        GameObject text = tagged(name, "Untagged");
        text.AddComponent<Text>();
        return text;
    }

    static void buildLevelTestScene()
    {
        GameObject camera = tagged("Main Camera", "MainCamera");
        camera.transform.position = new Vector3(50, 50, -10);
        camera.AddComponent<Camera>().orthographicSize = 50;
        camera.AddComponent<LevelTestSceneManager>();
    }

    static void buildBatchTestScene()
    {
        // Assigned after GameManager's Awake has run, and before its Start in the next frame.
        tagged("GameManager", "Untagged").AddComponent<GameManager>().times_to_test = timesToTest;
    }

    // The map, top row first, then the camera, the sprites outside the map and every UI Text.
    static void show()
    {
        // Inactive objects are left out of every part of the screen.
        GameObject[] active = Engine.sceneObjects.Where(o => o.activeInHierarchy).ToArray();
        // Find only sees active objects; without a tileParent no map is printed.
        GameObject tileParent = GameObject.Find("tileParent");
        if (tileParent != null)
        {
            // The size comes from the largest tile cell, so cells are taken to start at 0; objects
            // at negative cells or beyond the last tile are dropped by the bounds check.
            int width = tiles(tileParent).Max(t => cell(t).x) + 1;
            int height = tiles(tileParent).Max(t => cell(t).y) + 1;
            char[,] map = new char[width, height];
            // A later symbol in this string wins a cell: a player standing on ground shows P, and
            // a tree over ground shows #. Unwritten cells hold '\0', whose index is -1, so even '
            // ' replaces them.
            const string order = " .#X*EP";
            foreach (GameObject obj in active)
            {
                (int x, int y) = cell(obj.transform);
                char symbol = obj.tag == "Player" ? 'P' : obj.tag == "Enemy" ? 'E' : obj.GetComponent<Bullet>() != null ? '*'
                    : obj.GetComponent<Exit>() != null ? 'X' : obj.name.StartsWith("Tree") ? '#' : obj.name.StartsWith("Ground") ? '.' : ' ';
                if (x >= 0 && y >= 0 && x < width && y < height && order.IndexOf(symbol) > order.IndexOf(map[x, y])) map[x, y] = symbol;
            }
            // The highest y is printed first, so up on screen is up in the world.
            for (int y = height - 1; y >= 0; y--)
            {
                Console.WriteLine(new string(Enumerable.Range(0, width).Select(x => map[x, y] == '\0' ? ' ' : map[x, y]).ToArray()));
            }
        }
        foreach (Camera camera in active.Select(o => o.GetComponent<Camera>()).Where(c => c != null))
        {
            Console.WriteLine("camera " + camera.transform.position + " size " + camera.orthographicSize);
        }
        // Sprites that are children of tileParent are left out, because the map already draws
        // them.
        foreach (SpriteRenderer sprite in active.Where(o => o.transform.parent != tileParent?.transform).Select(o => o.GetComponent<SpriteRenderer>()).Where(s => s != null))
        {
            Console.WriteLine("sprite " + sprite.name + " order " + sprite.sortingOrder + " " + sprite.color);
        }
        foreach (Text text in active.Select(o => o.GetComponent<Text>()).Where(t => t != null))
        {
            Console.WriteLine(text.name + ": " + text.text);
        }
    }

    static System.Collections.Generic.IEnumerable<Transform> tiles(GameObject tileParent)
    {
        return Enumerable.Range(0, tileParent.transform.childCount).Select(tileParent.transform.GetChild);
    }

    /// <summary>
    /// Math.Round rounds halves to even, so x 2.5 gives 2 and x 3.5 gives 4; y is lowered by 0.25
    /// first, so y 3.7 gives 3 and y 3.8 gives 4.
    /// </summary>
    static (int x, int y) cell(Transform t)
    {
        return ((int)Math.Round(t.position.x), (int)Math.Round(t.position.y - 0.25f));
    }
}
