/*
 * Drives the game end to end through Host. Each test clicks buttons by object name and advances
 * simulated time with Host.Wait. It then reads state back from the Player, GameLogicManager,
 * LineSpawner and GeneralManager singletons or from named scene objects. The private helpers set
 * up shared situations: Play starts a run with the lines out of reach, Hit drops a block prefab
 * onto the head for a frame, Die forces a fatal red hit, Finish closes a run with a chosen score,
 * and Restart reloads the menu without the kept managers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test a job of shared/jobs.md, then the rules they rest on. The stand-in's state is global: the tests
// share one class, so they run one at a time, and each starts from a fresh "Main Menu".
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs once before each one.
    /// </summary>
    public JobTests() => Host.Start(1);

    /// <summary>
    /// The head is looked up again on every access, so reading this after the head is gone throws
    /// rather than returning a stale transform.
    /// </summary>
    private static Transform Head => GameObject.Find("Player Head").transform;
    private static int Size => Player.instance.playerSize;
    private static int Score => GameLogicManager.instance.gameScore;
    private static bool Active => GameLogicManager.instance.gameActive;
    /// <summary>
    /// GameObject.Find only returns active objects, so this is false both for destroyed objects and
    /// for deactivated ones such as hidden panels.
    /// </summary>
    private static bool Shown(string name) => GameObject.Find(name) != null;
    private static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
    private static string ImageOf(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;
    private static string HeadSprite => Head.GetComponent<SpriteRenderer>().sprite.name;
    private static SpriteRenderer Body(int part) => GameObject.Find("Body Part " + part).GetComponent<SpriteRenderer>();

    // How far the first line falls in half a second.
    private static float Fall()
    {
        // This takes the spawner's first child in sibling order, and First throws if no line has
        // spawned yet.
        Transform line = LineSpawner.instance.transform.Cast<Transform>().First();
        float y = line.position.y;
        Host.Wait(0.5f);
        // The result is positive for downward motion. For example, y 3.0 before and 2.0 after
        // gives 1.0, which is what the line test expects.
        return y - line.position.y;
    }

    // A run whose lines are lifted far above the head, out of the way.
    private static void Play()
    {
        Assert.True(Host.Click("Play Button"));
        // Lifting the parent 100 units keeps the lines under it far above the head, so only blocks
        // placed by Hit touch the player.
        LineSpawner.instance.transform.position = new Vector3(0, 100, 0);
    }

    // A copy of the host's block prefab at the head, as a line would bring it, and a frame.
    private static GameObject Hit(string type)
    {
        // The block sits exactly on the head, so one frame of physics triggers its collision.
        // Callers then test the returned object, which Unity converts to false once it is
        // destroyed.
        GameObject block = Object.Instantiate(Host.prefabs[type]);
        block.transform.position = Head.position;
        Host.Wait(Host.FrameTime);
        return block;
    }

    private static GameObject Die()
    {
        // At size 1, any red block's points bring the size to zero or below, which ends the run.
        Player.instance.playerSize = 1;
        return Hit("Red");
    }

    private static void Finish(int score)
    {
        // The score is set directly so EndGame and the finish flow see it without any blocks being
        // played.
        GameLogicManager.instance.gameScore = score;
        GameLogicManager.instance.EndGame();
        Assert.True(Host.Click("Finish Button"));
    }

    // A restart of the program: the kept managers gone, the saved settings left.
    private static void Restart()
    {
        // Destroy is deferred to the end of the frame and LoadScene completes on the next one, so
        // the single frame wait covers both. The reloaded menu then shows only what was saved.
        Object.Destroy(GameObject.Find("Managers"));
        SceneManager.LoadScene("Main Menu");
        Host.Wait(Host.FrameTime);
    }

    [Fact]
    public void MainMenuShowsScoresAndSelectedSkin()
    {
        // A fresh start shows zero for both scores and the green skin on the head and in the menu.
        Assert.Equal("0", TextOf("Score Text"));
        Assert.Equal("0", TextOf("Best Score Text"));
        Assert.Equal("Green Snake Head", HeadSprite);
        Assert.Equal("Green Snake Head", ImageOf("Selected Skin Image"));
    }

    [Fact]
    public void PlayStartsAnActiveRun()
    {
        Play();
        Assert.True(Active);
        Assert.Equal(0, Score);
        Assert.Equal("0", TextOf("Game Score Text"));
        Assert.Equal(4, Size);
        Assert.Equal("Green Snake Head", HeadSprite);
        float time = GameLogicManager.instance.gameTime;
        Host.Wait(0.5f);
        // While the run is active, gameTime advances by exactly the waited time, to three
        // decimals.
        Assert.Equal(time + 0.5f, GameLogicManager.instance.gameTime, 3);
    }

    [Fact]
    public void LinesComeDownWhileTheRunIsActive()
    {
        // The lines are not lifted here. After 2 seconds two lines exist, and the first one falls
        // 1 unit per half second.
        Host.Click("Play Button");
        Host.Wait(2);
        Assert.Equal(2, LineSpawner.instance.linesSpawned);
        Assert.Equal(1, Fall(), 2);
        GameLogicManager.instance.EndGame();
        // After EndGame the lines stop dead, and waiting another 2 seconds spawns no further
        // lines.
        Assert.Equal(0, Fall());
        Host.Wait(2);
        Assert.Equal(2, LineSpawner.instance.linesSpawned);
    }

    [Fact]
    public void BlockSpawnersPlaceAtMostOneSpecialBlockALineAndPointsUpToTheLines()
    {
        Host.Click("Play Button");
        // The player is moved far below, so the lines pass without hitting it during the 40 looks
        // of 1.5 s each.
        Player.instance.transform.position = new Vector3(0, -100, 0);
        var blocksOfLines = new Dictionary<Transform, Block[]>();
        for (int look = 0; look < 40; look++)
        {
            Host.Wait(1.5f);
            // Each line is seen whole in the screen's upper half, once its spawners have started.
            foreach (Transform line in LineSpawner.instance.transform.Cast<Transform>().Where(line => line.position.y > 0 && line.position.y < 5.9f))
                blocksOfLines[line] = line.GetComponentsInChildren<Block>();
            // Every visible point value lies between 1 and the lines spawned minus one, held
            // within 1..9. With 4 lines spawned the cap is 3; with 20 it is 9.
            foreach (TextMesh points in Object.FindObjectsOfType<TextMesh>().Where(text => text.name == "Points"))
                Assert.InRange(int.Parse(points.text), 1, Mathf.Clamp(LineSpawner.instance.linesSpawned - 1, 1, 9));
        }
        var lines = blocksOfLines.Values;
        // Speed and Shield blocks are counted per line by object name.
        var special = lines.Select(line => line.Count(block => block.name == "Speed" || block.name == "Shield")).ToList();
        Assert.InRange(special.Max(), 1, 1);
        // Each line has five slots. For example, 10 lines holding 38 blocks, 3 of them special,
        // gives normal 35 and empty 50 - 35 - 3 = 12.
        int normal = lines.Sum(line => line.Length) - special.Sum(), empty = lines.Count * 5 - normal - special.Sum();
        // Special blocks must appear at least twice overall but make up at most a quarter of the
        // normal count. Empty slots average between half and one and a half per line.
        Assert.InRange(special.Sum(), 2, normal / 4);
        Assert.InRange(empty, lines.Count / 2, lines.Count * 3 / 2);
    }

    [Fact]
    public void DragMovesTheHeadInsideTheScreenAndTheBodyFollows()
    {
        Play();
        Host.Drag(100);
        // The expected x scales with the drag amount, the frame time and the factor 1 - 440/1080,
        // about 0.593.
        Assert.Equal(100 * Host.FrameTime * (1 - 440f / 1080), Head.position.x, 3);
        Host.Drag(-100000);
        // An oversized leftward drag leaves the head clamped at -2.5125.
        Assert.Equal(-2.8125f + 0.3f, Head.position.x, 3);
        Host.Wait(2);
        // After 2 seconds the first body part has caught up with the head's x to two decimals.
        Assert.Equal(Head.position.x, Body(1).transform.position.x, 2);
    }

    [Fact]
    public void GreenBlockAddsItsPointsToScoreAndSize()
    {
        Play();
        GameObject block = Hit("Green");
        Assert.InRange(Score, 1, 9);
        // A green block raises score and size by the same points. For example, 5 points turns size
        // 4 into 9.
        Assert.Equal(4 + Score, Size);
        Assert.Equal(Score.ToString(), TextOf("Game Score Text"));
        Assert.Equal("+" + Score, TextOf("Green Floating Text"));
        Assert.False(block);
    }

    [Fact]
    public void RedBlockTakesItsPointsOffAndEndsTheRunAtZero()
    {
        Play();
        // From the starting size of 4, this red block takes off 1, so the size drops to 3 and the
        // run goes on.
        Assert.False(Hit("Red"));
        Assert.Equal(3, Size);
        Assert.Equal("-1", TextOf("Red Floating Text"));
        Assert.True(Active);

        GameObject block = Die();
        // A fatal hit leaves the block alive and fires its Hit trigger. The run stops, collisions
        // and the body are switched off, the end panel shows and gameTime freezes.
        Assert.True(block);
        Assert.Equal("Hit", block.GetComponent<Animator>().lastTrigger);
        Assert.False(Active);
        Assert.False(Head.GetComponent<Collider2D>().enabled);
        Assert.False(Shown("Size Text"));
        Assert.False(Body(1).enabled);
        Assert.True(Shown("End Game Panel"));
        float time = GameLogicManager.instance.gameTime;
        Host.Wait(0.5f);
        Assert.Equal(time, GameLogicManager.instance.gameTime);
    }

    [Fact]
    public void DoubleBlockAddsTheSizeToScoreThenDoublesIt()
    {
        Play();
        Hit("Double");
        // The double block adds the current size of 4 to the score, then doubles the size to 8.
        Assert.Equal(4, Score);
        Assert.Equal(8, Size);
        Assert.Equal("+4", TextOf("Green Floating Text"));
    }

    [Fact]
    public void HalfBlockHalvesTheSizeRoundingUp()
    {
        Play();
        // The half block rounds up: 7 goes to 4, 4 goes to 2, and 1 stays at 1 without ending the
        // run.
        Player.instance.playerSize = 7;
        Hit("Half");
        Assert.Equal(4, Size);
        Hit("Half");
        Assert.Equal(2, Size);
        Player.instance.playerSize = 1;
        Hit("Half");
        Assert.Equal(1, Size);
        Assert.True(Active);
    }

    [Fact]
    public void SpeedBlockDoublesTheLinesSpeedForThreeSeconds()
    {
        Play();
        float normal = Fall();
        Hit("Speed");
        // The doubled fall is measured within the first half second. After another 2.6 s, about
        // 3.1 s after the hit, the speed is back to normal.
        Assert.Equal(2 * normal, Fall(), 2);
        Host.Wait(2.6f);
        Assert.Equal(normal, Fall(), 2);
    }

    [Fact]
    public void ShieldBlockGivesThreeSecondsOfShieldAndAnotherRestartsThem()
    {
        Play();
        Hit("Shield");
        Assert.True(Player.instance.shieldUp);
        // Shield shows as 0.3 alpha on the head and the body parts.
        Assert.Equal(0.3f, Head.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0.3f, Body(5).color.a);
        Host.Wait(2);
        // The second shield, taken about 2 s in, restarts the timer. The shield is therefore still
        // up at 4 s, when the first would have ended at 3 s, and gone by 5.1 s.
        Hit("Shield");
        Host.Wait(2);
        Assert.True(Player.instance.shieldUp);
        Host.Wait(1.1f);
        Assert.False(Player.instance.shieldUp);
        Assert.Equal(1f, Head.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void ShieldKeepsTheSizeButNotTheScoreAndStopsSaws()
    {
        Play();
        Hit("Shield");
        Hit("Green");
        int points = Score;
        Assert.InRange(points, 1, 9);
        Hit("Double");
        // Under the shield, green and double still add to the score, doubling adding the size of
        // 4.
        Assert.Equal(points + 4, Score);
        Hit("Half");
        Player.instance.playerSize = 1;
        // The red block is still consumed, but a size of 1 survives it. The saw fires no trigger
        // either.
        Assert.False(Hit("Red"));
        Assert.Equal(1, Size);
        Assert.Null(HitSaw().GetComponent<Animator>().lastTrigger);
        Assert.True(Active);
    }

    private static Saw HitSaw()
    {
        GameObject line = Object.Instantiate(Host.prefabs["Saw Line"]);
        Saw saw = line.GetComponentInChildren<Saw>();
        // The line is offset by the saw's local position so that the saw itself lands on the head.
        line.transform.position = Head.position - saw.transform.localPosition;
        Host.Wait(Host.FrameTime);
        return saw;
    }

    [Fact]
    public void SawEndsTheRun()
    {
        Play();
        // Hitting a saw fires Saw_Hit and ends the run the same way a fatal block does.
        Assert.Equal("Saw_Hit", HitSaw().GetComponent<Animator>().lastTrigger);
        Assert.False(Active);
        Assert.True(Shown("End Game Panel"));
    }

    [Fact]
    public void ShredderDestroysWhatReachesItButTheHead()
    {
        Play();
        Vector3 shredder = GameObject.Find("Shredder").transform.position;
        GameObject block = Object.Instantiate(Host.prefabs["Green"]);
        block.transform.position = shredder;
        GameObject line = Object.Instantiate(Host.prefabs["Saw Line"]);
        line.transform.position = shredder + new Vector3(0, 1.5f, 0);
        Saw saw = line.GetComponentInChildren<Saw>();
        Host.Wait(Host.FrameTime);
        Assert.False(block);
        Assert.False(saw);
        Assert.True(line);

        line.transform.position = shredder;
        Player.instance.transform.position = shredder;
        Host.Wait(Host.FrameTime);
        // Once moved onto the shredder, the line is destroyed but the player head remains.
        Assert.False(line);
        Assert.True(Shown("Player Head"));
    }

    [Fact]
    public void FloatingTextDriftsDownForOneSecond()
    {
        Play();
        Hit("Green");
        Transform text = GameObject.Find("Green Floating Text").transform;
        float y = text.position.y;
        Host.Wait(0.5f);
        // 1920 / 5 is integer division giving 384, so after 0.5 s the text should sit 192 lower.
        Assert.Equal(y - 1920 / 5 * 0.5f, text.position.y, 1);
        Host.Wait(0.55f);
        // After about 1.05 s in total, the text object is destroyed.
        Assert.False(text);
    }

    [Fact]
    public void SizeShowsInTextBodyPartsAndScale()
    {
        Play();
        // Size 12 shows in the text, enables body part 5 and doubles the scale. Size 3 enables
        // parts up to 3 only and uses scale 1.
        Player.instance.playerSize = 12;
        Player.instance.UpdatePlayerSize();
        Assert.Equal("12", GameObject.Find("Size Text").GetComponent<TextMesh>().text);
        Assert.True(Body(5).enabled);
        Assert.Equal(2, Head.localScale.x);
        Assert.Equal(2, Body(1).transform.localScale.x);
        Player.instance.playerSize = 3;
        Player.instance.UpdatePlayerSize();
        Assert.True(Body(3).enabled);
        Assert.False(Body(4).enabled);
        Assert.Equal(1, Head.localScale.x);
    }

    [Fact]
    public void ExtraLifeRespawnsThePlayerWithShieldOnceARun()
    {
        Play();
        GeneralManager.instance.extraLives = 2;
        GameObject block = Die();
        // The extra life button is clicked after a half-second wait. Respawn restores size 4 with
        // a shield, spends one life, hides the panel and removes the killing block.
        Host.Wait(0.5f);
        Assert.True(Host.Click("Extra Life Button"));
        Assert.Equal(4, Size);
        Assert.True(Player.instance.shieldUp);
        Assert.Equal(1, GeneralManager.instance.extraLives);
        Assert.False(Shown("End Game Panel"));
        Assert.True(Active);
        Assert.True(Head.GetComponent<Collider2D>().enabled);
        Assert.False(block);
        // Once the 3 s shield has lapsed, a second death offers no button even though a life
        // remains.
        Host.Wait(3.1f);
        Die();
        Assert.False(Shown("Extra Life Button"));
    }

    [Fact]
    public void FinishSavesTheScoresAndReturnsToTheMenu()
    {
        Play();
        // Finish returns to the menu. After a score of 12 and then 5 and a restart, the last score
        // reads 5 and the best 12, so both are persisted.
        Finish(12);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("12", TextOf("Score Text"));
        Assert.Equal("12", TextOf("Best Score Text"));
        Play();
        Finish(5);
        Restart();
        Assert.Equal("5", TextOf("Score Text"));
        Assert.Equal("12", TextOf("Best Score Text"));
    }

    [Fact]
    public void NewSkinIsOfferedOnceAndUsed()
    {
        Play();
        // A score of 30 offers the gold skin. Using it leaves a single Player, carries into the
        // next run, is not offered again at 40, and survives a restart.
        Finish(30);
        Assert.True(Shown("New Skin Panel"));
        Assert.Equal("Gold Snake Head", ImageOf("New Skin Image"));
        Assert.True(Host.Click("Use Skin Button"));
        Assert.False(Shown("New Skin Panel"));
        Assert.Single(Object.FindObjectsOfType<Player>());
        Assert.Equal("Gold Snake Head", HeadSprite);
        Assert.Equal("Gold Snake Head", ImageOf("Selected Skin Image"));
        Play();
        Assert.Equal("Gold Snake Head", HeadSprite);
        Finish(40);
        Assert.False(Shown("New Skin Panel"));
        Restart();
        Assert.Equal("Gold Snake Head", ImageOf("Selected Skin Image"));
    }

    [Fact]
    public void ClosingTheNewSkinPanelKeepsTheSkin()
    {
        Play();
        Finish(30);
        // Closing the panel instead leaves the green skin selected.
        Assert.True(Host.Click("Close Skin Button"));
        Assert.False(Shown("New Skin Panel"));
        Assert.Equal("Green Snake Head", ImageOf("Selected Skin Image"));
    }
}
