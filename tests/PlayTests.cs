/*
 * Gameplay tests build small scenes from bare game objects, step them with the SceneTest `frames`
 * helper while keys are held, and assert on health, velocity, colours and HUD text. Because xUnit
 * makes a new instance for each test, the constructor gives every test a GameController that
 * carries a GameplayManager. The helpers add 2D box colliders, child hitboxes with sprite
 * renderers, characters with three StatChanges components, and HUD texts. Frame counts convert to
 * time at 60 per second; the clock test ties 30 frames to half a second.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    public PlayTests() { tagged("GameController", "GameController").AddComponent<GameplayManager>(); }

    /// <summary>
    /// Places the object at (x, y, 0) with a BoxCollider2D; `trigger` chooses between a trigger
    /// volume and a solid collider.
    /// </summary>
    static GameObject body(string name, string tag, float x, float y, bool trigger = false)
    {
        GameObject obj = tagged(name, tag);
        obj.transform.position = new Vector3(x, y, 0);
        obj.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return obj;
    }

    static GameObject child(GameObject parent, bool trigger)
    {
        // The hitbox starts at the parent's position, so it overlaps whatever the parent overlaps.
        // Its SpriteRenderer lets tests read the attack colour.
        GameObject obj = body("Hitbox", "Untagged", parent.transform.position.x, parent.transform.position.y, trigger);
        obj.transform.SetParent(parent.transform);
        obj.AddComponent<SpriteRenderer>();
        return obj;
    }

    static T character<T>(GameObject obj) where T : Component
    {
        T script = obj.AddComponent<T>();
        // The three StatChanges components match the three stat-change slots that the stat test
        // fills.
        for (int i = 0; i < 3; i++) obj.AddComponent<StatChanges>();
        return script;
    }

    static PlayerController player(float x = 0, float y = 0)
    {
        GameObject obj = body("Player", "Player", x, y);
        obj.AddComponent<Rigidbody2D>();
        obj.AddComponent<PlayerMovement>();
        return character<PlayerController>(obj);
    }

    static Text hud<T>() where T : Component
    {
        // The Text is added before T, so it already exists when T is attached.
        GameObject obj = new GameObject(typeof(T).Name);
        Text text = obj.AddComponent<Text>();
        obj.AddComponent<T>();
        return text;
    }

    /// <summary>
    /// Finds bullets by their Bullet component among all scene objects, so spawned clones are
    /// counted whatever their name.
    /// </summary>
    static GameObject[] bullets() { return Engine.sceneObjects.Where(o => o.GetComponent<Bullet>() != null).ToArray(); }

    [Fact]
    public void clockShowsTheTimeTheFramesAddUpTo()
    {
        Text text = hud<DisplayTime>();
        // Thirty frames at 1/60 s each add up to 0.5 s, which is compared to three decimal places.
        frames(30);
        Assert.Equal(0.5f, float.Parse(text.text), 3);
    }

    [Fact]
    public void movementAddsSpeedPerFrameHeldAndDodgesAlongTheVelocity()
    {
        PlayerMovement movement = player().GetComponent<PlayerMovement>();
        Rigidbody2D rb = movement.GetComponent<Rigidbody2D>();
        movement.speed = 2;
        movement.dodgeSpeed = 4;
        // Each frame with D held adds speed 2, so velocity runs 2, 4, 6. The player moves 2/60 +
        // 4/60 + 6/60 = 0.2.
        frames(3, KeyCode.D);
        Assert.Equal(new Vector2(6, 0), rb.velocity);
        Assert.Equal(0.2f, movement.transform.position.x, 4);
        // W adds (0, 2) to give (6, 2). LeftShift then adds a dodge of length dodgeSpeed along
        // that velocity's direction.
        frames(1, KeyCode.W, KeyCode.LeftShift);
        Vector2 dodge = new Vector2(6, 2).normalized * 4;
        Assert.Equal(new Vector2(6, 2) + dodge, rb.velocity);
        // A frame with only LeftShift held leaves the velocity unchanged: there is no second dodge
        // and no speed is added.
        frames(1, KeyCode.LeftShift);
        Assert.Equal(new Vector2(6, 2) + dodge, rb.velocity);

        rb.velocity = new Vector2(0, 2);
        frames(1);
        // S takes 2 off (0, 2) and leaves zero, but getDirection still reports (0, 1). A dodge on
        // zero velocity then adds nothing.
        frames(1, KeyCode.S);
        Assert.Equal(new Vector2(0, 0), rb.velocity);
        Assert.Equal(new Vector2(0, 1), movement.getDirection());
        frames(1, KeyCode.LeftShift);
        Assert.Equal(new Vector2(0, 0), rb.velocity);
    }

    [Fact]
    public void strikeHitsOneEnemyAWindowForTheCurrentStrengthAfterItsCooldown()
    {
        PlayerController hero = player();
        GameObject box = child(hero.gameObject, true);
        box.AddComponent<PlayerAttackHitbox>();
        // Both enemies overlap the hitbox and their health sums to 200. Each attack window may
        // lower the sum by exactly the strength, 25, so one window hits only one enemy.
        LongRangeEnemy[] enemies = { character<LongRangeEnemy>(body("A", "Enemy", 0.3f, 0)), character<LongRangeEnemy>(body("B", "Enemy", -0.3f, 0)) };
        frames(1);
        hero.setCurrentStrength(25);
        List<int> hitFrames = new List<int>();
        int total = 200;
        for (int frame = 1; frame <= 60; frame++)
        {
            frames(1, KeyCode.P);
            int now = enemies.Sum(e => e.getCurrentHealth());
            if (now < total) hitFrames.Add(frame);
            Assert.True(now == total || now == total - 25);
            total = now;
        }
        // 0.1 s is 6 frames; float time may open a window a frame early.
        Assert.True(hitFrames[0] >= 5);
        Assert.All(hitFrames.Skip(1).Zip(hitFrames), pair => Assert.True(pair.First - pair.Second >= 5));
        // Sixty frames with hits at least five frames apart allow only a bounded number of
        // windows.
        Assert.InRange(hitFrames.Count, 6, 9);

        // With the enemies out of reach, the hitbox turns red while P is held and back to white
        // once it is released.
        enemies[0].transform.position = enemies[1].transform.position = new Vector3(9, 9, 0);
        frames(8, KeyCode.P);
        Assert.Equal(Color.red, box.GetComponent<SpriteRenderer>().color);
        frames(8);
        Assert.Equal(Color.white, box.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void meleeHitboxArmedOnceASecondHitsThePlayerOnceWithItsStatChange()
    {
        PlayerController hero = player(5, 0);
        // The player starts at x = 5, out of reach of the melee hitbox, so the box can arm without
        // hitting anything.
        character<CoreEnemyCharacteristics>(body("Melee", "Enemy", 0, 0));
        GameObject box = child(GameObject.Find("Melee"), false);
        StatChanges poison = box.AddComponent<StatChanges>();
        poison.iD = 1;
        poison.amountofSeconds = 3;
        poison.amountperSecond = -2;
        EnemyHitboxAttack attack = box.AddComponent<EnemyHitboxAttack>();
        frames(2);
        Assert.True(attack.getIsAttacking());
        Assert.Equal(Color.red, box.GetComponent<SpriteRenderer>().color);

        // Stepping into the armed box costs 10 health once, copies the poison values into slot 0
        // and disarms the box.
        hero.transform.position = new Vector3(0.5f, 0, 0);
        frames(1);
        Assert.Equal(90, hero.getCurrentHealth());
        Assert.Equal((1, 3, -2), (hero.getStatChange(0).iD, hero.getStatChange(0).amountofSeconds, hero.getStatChange(0).amountperSecond));
        Assert.False(attack.getIsAttacking());

        // Leaving and re-entering within the same second does no damage. The box only re-arms
        // after 60 frames, and the next touch brings health down to 80.
        hero.transform.position = new Vector3(5, 0, 0);
        frames(1);
        hero.transform.position = new Vector3(0.5f, 0, 0);
        frames(1);
        Assert.Equal(90, hero.getCurrentHealth());
        hero.transform.position = new Vector3(5, 0, 0);
        frames(60);
        Assert.True(attack.getIsAttacking());
        hero.transform.position = new Vector3(0.5f, 0, 0);
        frames(1);
        Assert.Equal(80, hero.getCurrentHealth());
    }

    [Fact]
    public void rangedEnemyFiresEveryHundredFramesAtWhereThePlayerStoodAndDiesAtZero()
    {
        PlayerController hero = player(3, 0);
        LongRangeEnemy ranged = character<LongRangeEnemy>(body("Ranged", "Enemy", 0, 0));
        ranged.bullet = Resources.Load<GameObject>("Prefabs/Bullet");
        // The first shot comes on frame 100, not frame 99.
        frames(99);
        Assert.Empty(bullets());
        frames(1);
        GameObject shot = Assert.Single(bullets());
        frames(1);
        // With the player at (3, 0), the direction is (1, 0) and the bullet speed is 4. Moving the
        // player afterwards does not steer the bullet.
        Assert.Equal(new Vector2(4, 0), shot.GetComponent<Rigidbody2D>().velocity);
        hero.transform.position = new Vector3(3, 5, 0);
        frames(1);
        Assert.Equal(new Vector2(4, 0), shot.GetComponent<Rigidbody2D>().velocity);
        hero.transform.position = new Vector3(3, 0, 0);
        frames(40);
        Assert.Equal(95, hero.getCurrentHealth());
        // A destroyed Unity object compares equal to null through its overloaded ==, so
        // Assert.True is used rather than a reference null check.
        Assert.True(shot == null);

        frames(60);
        shot = Assert.Single(bullets());
        // This second shot disappears within two frames while the player is far away, and health
        // stays at 95.
        hero.transform.position = new Vector3(0, 151, 0);
        frames(2);
        Assert.True(shot == null);
        Assert.Equal(95, hero.getCurrentHealth());

        // Zero health removes the enemy on the next frame, and no object tagged Enemy remains.
        ranged.setCurrentHealth(0);
        frames(1);
        Assert.True(ranged.gameObject == null);
        Assert.Null(GameObject.FindGameObjectWithTag("Enemy"));
    }

    [Fact]
    public void statChangesFillTheFirstEmptySlotAndTickOnceASecondOnTheTimers()
    {
        PlayerController hero = player();
        Text[] timers = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            timers[i] = hud<DisplayStatChangesTimer>();
            timers[i].GetComponent<DisplayStatChangesTimer>().index = i;
        }
        frames(1);
        // Four changes go into three slots. The fourth finds no empty slot and is dropped, so ids
        // 1 to 3 remain.
        for (int i = 0; i < 4; i++)
        {
            StatChanges change = new StatChanges();
            change.iD = i + 1;
            change.amountofSeconds = 2 + i;
            change.amountperSecond = 3;
            hero.addStatChange(change);
        }
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(i => hero.getStatChange(i).iD));
        frames(61);
        // Each tick adds 3 per active change, starting from 10. Strength rises on the first two
        // ticks and magic on all three: 13/13, then 16/16, then 16/19.
        Assert.Equal((13, 13), (hero.getCurrentStrength(), hero.getCurrentMagic()));
        Assert.Equal(new[] { "1", "2", "3" }, timers.Select(t => t.text));
        frames(60);
        Assert.Equal((16, 16), (hero.getCurrentStrength(), hero.getCurrentMagic()));
        Assert.Equal(new[] { "0", "1", "2" }, timers.Select(t => t.text));
        frames(60);
        Assert.Equal((16, 19), (hero.getCurrentStrength(), hero.getCurrentMagic()));
        // A slot whose timer has run out shows empty text, and its iD reads -1.
        Assert.Equal(new[] { "", "0", "1" }, timers.Select(t => t.text));
        Assert.Equal(-1, hero.getStatChange(0).iD);

        // A character on the base Start has three slots of its own: a change fills one, once a tick.
        CoreCharacteristics plain = tagged("Plain", "Untagged").AddComponent<CoreCharacteristics>();
        frames(1);
        StatChanges boost = new StatChanges();
        boost.iD = 1;
        boost.amountofSeconds = 2;
        boost.amountperSecond = 3;
        plain.addStatChange(boost);
        plain.updateStatChanges();
        Assert.Equal((13, 1, -1), (plain.getCurrentStrength(), plain.getStatChange(0).amountofSeconds, plain.getStatChange(1).iD));
    }

    [Fact]
    public void hudShowsHealthOverBaseAndCurrentStats()
    {
        PlayerController hero = player();
        Text health = hud<DisplayHealthBar>();
        GameObject stats = new GameObject("Stats");
        Text statsText = stats.AddComponent<Text>();
        stats.AddComponent<StatDisplay>().myGameObject = hero.gameObject;
        frames(1);
        // A hit of 20 leaves 80 of 100 health. The stats line joins its labels and values exactly
        // as asserted, spacing included.
        hero.hit(20);
        hero.setCurrentMagic(7);
        frames(1);
        Assert.Equal("80 / 100", health.text);
        Assert.Equal("health : 80strength :10magic : 7", statsText.text);
    }

    [Fact]
    public void shadowDrawsOneBelowTheLowestObstacleItOverlaps()
    {
        GameObject shadow = body("Shadow", "Untagged", 10, 0);
        SpriteRenderer order = shadow.AddComponent<SpriteRenderer>();
        // 20000 is the order kept while the shadow overlaps no obstacle.
        order.sortingOrder = 20000;
        child(shadow, true).AddComponent<LayerSorter>();
        foreach ((float x, int sorting) in new[] { (0f, 500), (0.5f, 300) })
        {
            GameObject obstacle = body("Obstacle", "Obstacle", x, 0, true);
            obstacle.AddComponent<SpriteRenderer>().sortingOrder = sorting;
            obstacle.AddComponent<Obstacle>();
        }
        int at(float x)
        {
            shadow.transform.position = new Vector3(x, 0, 0);
            frames(1);
            return order.sortingOrder;
        }
        Assert.Equal(20000, at(10));
        // At -0.6 only the obstacle at x = 0 is overlapped, giving 500 - 1. At 0.2 both are
        // overlapped, and the lowest, 300, gives 299. Moving back restores the earlier values.
        Assert.Equal(499, at(-0.6f));
        Assert.Equal(299, at(0.2f));
        Assert.Equal(499, at(-0.6f));
        Assert.Equal(20000, at(10));
    }

    [Fact]
    public void exitReloadsTheWorldBuildScene()
    {
        int builds = 0;
        // The registered builder counts reloads and leaves a marker object that shows the scene
        // was rebuilt.
        SceneManager.registerScene("WorldBuildTestScene", () => { builds++; new GameObject("Rebuilt"); });
        GameObject exit = body("Exit", "Exit", 0, 0, true);
        exit.AddComponent<Exit>();
        GameObject walker = body("Walker", "Untagged", 5, 0);
        frames(1);
        Assert.Equal(0, builds);
        // Moving the solid walker into the exit trigger reloads the scene once, which destroys the
        // exit.
        walker.transform.position = new Vector3(0.5f, 0, 0);
        frames(1);
        Assert.Equal(1, builds);
        Assert.True(exit == null);
        Assert.NotNull(GameObject.Find("Rebuilt"));
    }
}
