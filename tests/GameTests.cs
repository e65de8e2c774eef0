/*
 * Drives the game through its scenes with xUnit, and time moves only through Engine.frame and
 * Engine.run, so every clock, position and animation check is tied to the step of a thirtieth of a
 * second. Each test calls start, which sets the answer status, points the default web proxy at a
 * loopback listener, clears the static ad log and loads the title scene, optionally running one
 * frame and pressing Play. The listener is opened once by the static port initializer and answers
 * every request with the shared status field, which tests change to steer connectivity results.
 * Because that field, the ad log and the ads-ready flag are static, the assembly turns off
 * parallel test runs.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's tests, through the example's scenes and the stand-in's frames. The connectivity
/// check goes through a proxy on loopback that answers with the status set here, or, at 0, closes
/// without an answer.
/// </summary>
public class GameTests
{
    /// <summary>
    /// One frame of a thirtieth of a second; tests subtract it so totals land on exact times, e.g.
    /// the start frame plus 125.2 - step gives 125.2 s.
    /// </summary>
    const float step = 1f / 30;
    /// <summary>
    /// Status code the listener answers with; 0 makes it close the connection without writing
    /// anything, and tests may change it between checks.
    /// </summary>
    static int status = 200;
    /// <summary>
    /// Set by the static initializer, so one listener on one port serves the whole run.
    /// </summary>
    static readonly int port = serve();

    static int serve()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint at the
        // end.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The loop runs forever on a pool thread, serving one connection at a time; an IOException
        // from a dropped connection is swallowed so the next accept still happens.
        Task.Run(() =>
        {
            while (true)
            {
                try
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    using NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream);
                    // Reads request lines up to the blank line that ends the headers, or until the
                    // stream ends; any body is left unread.
                    while (reader.ReadLine() is string line && line != "") { }
                    // At 0 nothing is written and disposing the client ends the connection with no
                    // answer; otherwise the reply carries a two-byte body and asks for the
                    // connection to close.
                    if (status != 0)
                        stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"));
                }
                catch (IOException) { }
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    /// <summary>Loads the title scene and, for the game, runs a frame there and presses Play.</summary>
    static void start(bool game, int answer = 200, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        // Set before the scene loads so any check made while loading already sees this answer.
        status = answer;
        // Every WebRequest that uses the default proxy goes to the loopback listener, so no real
        // host is contacted whatever URL is asked for.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        // The log outlives each test, so it is emptied here; an ad shown on Play is then the only
        // entry.
        AdNetwork.shown.Clear();
        Scenes.start(platform);
        if (game)
        {
            // The title scene gets one frame before Play is pressed.
            Engine.frame(step);
            GameObject.Find("Canvas").GetComponent<Main>().OnClick();
        }
    }

    static GameManager manager => Object.FindObjectOfType<GameManager>();
    static GameObject player => GameObject.FindGameObjectWithTag("Player");
    static string text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Names of the selection highlights whose image alpha is above zero, that is the ones showing.
    /// </summary>
    static string[] selected => GameObject.FindGameObjectsWithTag("DinoBtnSel").Where(o => o.GetComponent<Image>().color.a > 0).Select(o => o.name).ToArray();

    /// <summary>An enemy of species 0 to 4 (Dino1 to Dino5) from the scene's prefabs.</summary>
    static dino_cs enemy(int species, float x, float z)
    {
        // species indexes the manager's enemies array, so it must be 0 to 4.
        GameObject prefab = Object.FindObjectOfType<EnemyManager>().enemies[species];
        return Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity).GetComponent<dino_cs>();
    }

    [Fact]
    public void PlayLoadsTheGameScene()
    {
        start(false);
        Text log = GameObject.Find("Log").GetComponent<Text>();
        GameObject play = GameObject.Find("btnPlay");
        GameObject.Find("Canvas").GetComponent<Main>().OnClick();
        // Checked before any frame runs, so the message and the hidden button must come from
        // OnClick itself.
        Assert.Equal("Please wait...", log.text);
        Assert.False(play.activeSelf);
        Engine.frame(step);
        // A single 1/30 s frame already reads 00:01, as the clock rounds up.
        Assert.Equal("00:01", text("Clock"));
    }

    [Fact]
    public void SetTextShowsOnTheLog()
    {
        start(false);
        GameObject.Find("Canvas").GetComponent<Main>().setText("hello");
        Assert.Equal("hello", text("Log"));
    }

    [Fact]
    public void LoadingOverlayFillsTheViewAndHidesOnAnAdOrAfterFiveSeconds()
    {
        start(false);
        Transform image = GameObject.Find("imgLoading").transform;
        Engine.frame(step);
        Assert.Null(GameObject.Find("Loading"));
        Assert.Equal(17.78f, image.localScale.x, 0.01f);
        Assert.Equal(10f, image.localScale.y, 0.01f);

        // With no ad ready the overlay can only go by its timeout; finally restores the static
        // flag for later tests.
        AdNetwork.adsReady = false;
        try
        {
            start(false);
            // 4.9 s keeps the overlay, and 0.2 s more crosses five seconds.
            Engine.run(4.9f);
            Assert.NotNull(GameObject.Find("Loading"));
            Engine.run(0.2f);
            Assert.Null(GameObject.Find("Loading"));
        }
        finally
        {
            AdNetwork.adsReady = true;
        }
    }

    [Fact]
    public void GameStartsWithTheRexAsPlayerFollowedAndSelected()
    {
        start(true);
        // The log was cleared in start, so this entry comes from pressing Play.
        Assert.Equal(new[] { "AdColony: interstitial" }, AdNetwork.shown);
        Assert.False(player.GetComponent<rex_cs>().AI);
        player.transform.position = new Vector3(5, 0, 5);
        Engine.frame(step);
        // After one frame the camera sits 40 units straight above the moved player.
        Assert.Equal("(5.0, 40.0, 5.0)", Camera.main.transform.position.ToString());
        Assert.Equal(new[] { "btnDino1Sel" }, selected);
        Assert.Null(GameObject.Find("play"));
        Assert.NotNull(GameObject.Find("Pause"));
    }

    [Fact]
    public void ClockRoundsUpAndScoreShows()
    {
        start(true);
        manager.addScore(100);
        Engine.frame(step);
        Assert.Equal("Score : 100", text("Score"));
        // 125.2 s in all rounds up to 126 s, shown as 02:06.
        Engine.frame(125.2f - step);
        Assert.Equal("02:06", text("Clock"));
    }

    [Fact]
    public void PauseHoldsTheClockAndTheAttack()
    {
        start(true);
        // 0.9 s plus the start frame stays under one second, so the clock must still read 00:01
        // after five paused seconds.
        Engine.run(0.9f);
        manager.PauseGame();
        // 3.5 units from the player is within attack range, as the attack test shows, so no attack
        // here proves the pause holds it.
        dino_cs touching = enemy(0, 3.5f, 0);
        Engine.run(5);
        Assert.Equal("00:01", text("Clock"));
        Assert.Null(GameObject.Find("Pause"));
        Assert.False(player.GetComponent<Animator>().GetBool("attack"));
        Assert.False(touching.isDead);

        // A second call resumes; one more second moves the clock to 00:02.
        manager.PauseGame();
        Engine.run(1);
        Assert.Equal("00:02", text("Clock"));
        Assert.Null(GameObject.Find("play"));
    }

    [Fact]
    public void SwitchingSpeciesMovesPlayerCameraAndSelection()
    {
        start(true);
        GameObject old = player;
        manager.switchPlayer("Dino3");
        // The former player keeps its tag Dino1 and becomes AI.
        Assert.Equal("Dino1", old.tag);
        Assert.True(old.GetComponent<rex_cs>().AI);
        Assert.False(player.GetComponent<brach_cs>().AI);
        Engine.frame(step);
        Assert.Equal((player.transform.position + new Vector3(0, 40, 0)).ToString(), Camera.main.transform.position.ToString());
        Assert.Equal(new[] { "btnDino3Sel" }, selected);
    }

    [Fact]
    public void TopBarMovesDown()
    {
        start(true);
        GameManager m = manager;
        Transform canvas = GameObject.Find("Canvas").transform;
        Transform[] bar = { m.textScore.transform, m.textTimeLeft.transform, m.bgDinoBtns, m.btnRex, m.btnRexSel, m.btn5, m.btn5Sel,
            m.btnBrach, m.btnBrachSel, m.btnTric, m.btnTricSel, m.btnAnky, m.btnAnkySel, canvas.Find("Pause"), canvas.Find("play") };
        float[] before = bar.Select(t => t.position.y).ToArray();
        // Every element of the bar must drop by exactly 50 in world y.
        m.setBgTop(50);
        Assert.Equal(before.Select(y => y - 50), bar.Select(t => t.position.y));
    }

    [Fact]
    public void AnAdEveryFiveKillsOnPhonesWhenOnline()
    {
        (RuntimePlatform platform, int answer, string ad)[] cases =
        {
            (RuntimePlatform.Android, 200, "Vungle: video"),
            (RuntimePlatform.IPhonePlayer, 200, "Unity Ads: rewarded video"),
            (RuntimePlatform.LinuxPlayer, 200, null),
            (RuntimePlatform.Android, 0, null),
        };
        // Desktop, or a status of 0 with no answer, expects no ads at all.
        foreach ((RuntimePlatform platform, int answer, string ad) in cases)
        {
            start(true, answer, platform);
            // Drops the ad shown on Play so only kill ads are counted.
            AdNetwork.shown.Clear();
            // Kills reach 4, 5, 10, then jump to 20 at once, past a multiple.
            foreach ((int kills, int ads) in new[] { (4, 0), (1, 1), (5, 2), (10, 4) })
            {
                for (int kill = 0; kill < kills; kill++)
                    manager.addScore(0);
                Engine.run(0.1f);
                // Totals of 4, 5, 10 and 20 kills expect 0, 1, 2 and 4 ads: the jump from 10 to 20
                // in one step still yields two, one per multiple of five passed.
                Assert.Equal(Enumerable.Repeat(ad, ad == null ? 0 : ads), AdNetwork.shown);
            }
        }
    }

    [Fact]
    public void ConnectedOnlyForA2xxAnswerWithABody()
    {
        start(true);
        InternetChecker checker = new GameObject("Checker").AddComponent<InternetChecker>();
        // Both checks go through the loopback listener, which answers 200 with a body.
        Assert.True(manager.IsConnected("http://www.google.com"));
        Assert.True(checker.isInternetAvailable());
        // 404 is not a 2xx answer and must read as offline; later 0 gives no answer at all.
        status = 404;
        Assert.False(manager.IsConnected("http://www.google.com"));
        Assert.False(checker.isInternetAvailable());
        status = 0;
        Assert.False(manager.IsConnected("http://www.google.com"));
        Assert.False(checker.isInternetAvailable());
    }

    [Fact]
    public void FiftyEnemiesAtSpawnPointsAndOneMoreForAFreedSlot()
    {
        start(true);
        EnemyManager enemies = Object.FindObjectOfType<EnemyManager>();
        // AI dinos present right after Play, before any spawn interval has passed.
        dino_cs[] spawned = Engine.objects.Select(o => o.GetComponent<dino_cs>()).Where(d => d != null && d.AI).ToArray();
        Assert.Equal(50, spawned.Length);
        Assert.All(spawned, d => Assert.Contains(d.transform.position.ToString(), enemies.spawnPoints.Select(p => p.position.ToString())));
        Assert.Equal(5, spawned.Select(d => d.getTagName()).Distinct().Count());
        // After one interval plus slack the count stays at 50 since no slot is free.
        Engine.run(enemies.spawnTime + 0.5f);
        Assert.Equal(50, Engine.objects.Count(o => o.GetComponent<dino_cs>() is dino_cs d && d.AI));
        // Freeing a slot lets exactly one more spawn in the next interval: 51 objects, while the
        // manager's count is back to 50.
        enemies.SubEnemy();
        Engine.run(enemies.spawnTime);
        Assert.Equal(51, Engine.objects.Count(o => o.GetComponent<dino_cs>() is dino_cs d && d.AI));
        Assert.Equal(50, enemies.GetEnemyCnt());
    }

    [Fact]
    public void EnemiesComeStandChaseAttackAndDie()
    {
        start(true);
        // Distances from the player at the origin: 40, 25, 15, about 9.05 for 6.4 on both axes,
        // and about 4.53 for the brach and tric.
        dino_cs far = enemy(0, 0, 40), standing = enemy(0, 25, 0), chasing = enemy(0, -15, 0), attacking = enemy(0, 6.4f, 6.4f);
        dino_cs brach = enemy(2, -3.2f, -3.2f), tric = enemy(3, 3.2f, -3.2f);
        Engine.frame(step);
        // The far enemy moved 0.2 toward the player in one frame, like the chaser at 15.
        Assert.Equal(39.8f, far.transform.position.z, 0.01f);
        Assert.Equal(25f, standing.transform.position.x);
        Assert.Equal(-14.8f, chasing.transform.position.x, 0.01f);
        Assert.False(chasing.anim.GetBool("attack"));
        Assert.True(attacking.anim.GetBool("attack"));
        Assert.False(tric.isDead);
        // At the same distance as the tric, the brach dies in the first frame, takes the Finish
        // tag and lowers the enemy count to 49.
        Assert.True(brach.isDead);
        Assert.True(brach.anim.GetBool("die"));
        Assert.Equal("Finish", brach.tag);
        Assert.Equal(49, Object.FindObjectOfType<EnemyManager>().GetEnemyCnt());
        Engine.frame(step);
        // The score for the kill shows one frame later.
        Assert.Equal("Score : 100", text("Score"));
        // The body stays through about 19.87 s after the kill and is gone by about 20.07 s.
        Engine.run(19.8f);
        Assert.Contains(brach.gameObject, Engine.objects);
        Engine.run(0.2f);
        Assert.DoesNotContain(brach.gameObject, Engine.objects);
    }

    [Fact]
    public void TapWalksThePlayerThereButNotOnAButtonAndTheFlyerKeepsItsHeight()
    {
        start(true);
        // The second argument is whether the point lies over a button; the true case below leaves
        // the player in place.
        Engine.click(new Vector2(1230, 540), false);
        Engine.frame(step);
        Assert.Equal("(1.0, 0.0, 0.0)", player.transform.rotation.forward.ToString());
        // 0.2 units in one frame is 6 units a second: 6.2 after another second, then it stops at
        // the tap point x = 10.
        Assert.Equal(0.2f, player.transform.position.x, 0.01f);
        Engine.run(1);
        Assert.Equal(6.2f, player.transform.position.x, 0.01f);
        Engine.run(1);
        Assert.Equal("(10.0, 0.0, 0.0)", player.transform.position.ToString());

        Engine.click(new Vector2(960, 700), true);
        Engine.run(1);
        Assert.Equal("(10.0, 0.0, 0.0)", player.transform.position.ToString());

        manager.switchPlayer("Dino2");
        Transform flyer = player.transform;
        // The flyer is lifted to y = 5 and must stay there while it walks to the tap.
        flyer.position = new Vector3(flyer.position.x, 5, flyer.position.z);
        Engine.frame(step);
        Engine.click(new Vector2(960, 700), false);
        Engine.run(1);
        Assert.Equal(5f, flyer.position.y);

        // On a phone a tap is a finger, not the mouse; on a button it moves nothing either.
        start(true, 200, RuntimePlatform.Android);
        // On Android a tap over a button leaves the player at the origin.
        Engine.click(new Vector2(960, 700), true);
        Engine.run(1);
        Assert.Equal("(0.0, 0.0, 0.0)", player.transform.position.ToString());
    }

    [Fact]
    public void PlayerAttacksLiveEnemiesOfEverySpeciesAndWaterSlowsTheAnimation()
    {
        start(true);
        Animator anim = player.GetComponent<Animator>();
        // Each species is placed 3.5 units away in turn, must be killed within 0.5 s, then is
        // destroyed so the next one is the only target.
        for (int species = 0; species < 5; species++)
        {
            dino_cs touching = enemy(species, 3.5f, 0);
            Engine.frame(step);
            Assert.True(anim.GetBool("attack"));
            Engine.run(0.5f);
            Assert.True(touching.isDead);
            Assert.False(anim.GetBool("attack"));
            Object.Destroy(touching.gameObject);
            Engine.frame(step);
        }
        player.transform.position = GameObject.Find("Water").transform.position;
        Engine.frame(step);
        // Inside the water the animator runs at 0.75, and back at the origin it returns to 1.
        Assert.Equal(0.75f, anim.speed);
        player.transform.position = new Vector3(0, 0, 0);
        Engine.frame(step);
        Assert.Equal(1f, anim.speed);
    }

    [Fact]
    public void LinkInfoHoldsNameAddressAndIcon()
    {
        LinkInfo link = new LinkInfo();
        link.setName("Dinos");
        link.setUrl("http://example.invalid/");
        link.setIconUrl("http://example.invalid/icon.png");
        // Each getter returns what its setter stored.
        Assert.Equal(("Dinos", "http://example.invalid/", "http://example.invalid/icon.png"), (link.getName(), link.getUrl(), link.getIconUrl()));
    }

    [Fact]
    public void SetTransparencyChangesOnlyTheAlpha()
    {
        Image image = new Image { color = new Color(0.1f, 0.2f, 0.3f, 1) };
        // setTransparency keeps red, green and blue and replaces only alpha; the call on a null
        // image must not throw.
        image.setTransparency(0.5f);
        Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.5f), image.color);
        ((Image)null).setTransparency(0.5f);
    }
}
