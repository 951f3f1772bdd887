/*
 * xUnit tests that drive the game through Player: each opens scenes with Player.Open, feeds typed
 * lines with Play or raw frames with Frames, then checks Player.Status, components found in the
 * scene and the captured console log. The constructor sends Console output to a fresh
 * StringWriter, so log checks see only that test's lines, and Dispose closes the player after each
 * test. Parallel runs are switched off because the engine's objects, scenes, routines and input
 * are static and shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using GARTADOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the player's scenes and typed lines, as `dotnet run --project player` does.
public class GameTests : IDisposable
{
    /// <summary>
    /// Debug.Log and Debug.LogError write to Console, so the game's log lines end up here.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests() => Console.SetOut(log);

    public void Dispose() => Player.Close();

    static void Play(params string[] lines)
    {
        foreach (var line in lines)
            Player.Run(line);
    }

    /// <summary>
    /// The key is pressed again before each frame because Engine.Frame clears input at its end;
    /// Frames(3, Space) gives three separate one-frame presses.
    /// </summary>
    static void Frames(int count, KeyCode? key = null)
    {
        for (int i = 0; i < count; i++)
        {
            if (key != null)
                Input.Press(key.Value);
            Engine.Frame();
        }
    }

    /// <summary>
    /// The first Space brings up the title's info text and the second starts Stage00, as the title
    /// test checks with Mouse0 as the second key.
    /// </summary>
    static void StartStage()
    {
        Player.Open("Root");
        Play("Space", "Space");
    }

    [Fact]
    public void StartLoadsTitleAndPlaysItsBgm()
    {
        Player.Open("Root");
        Assert.Equal("[Root Title]", Player.Status());
        // A width of 1024 shows that opening Root set the screen resolution.
        Assert.Equal(1024, Screen.width);
        var bgm = GameObject.FindObjectOfType<AudioSource>();
        Assert.Equal("bgm_maoudamashii_cyber45", bgm.clip.name);
        Assert.True(bgm.isPlaying);
    }

    [Fact]
    public void SpaceSkipsTheFirstFade()
    {
        // Loading Root directly, with no typed lines, lets the test count frames: after 8 plain
        // frames the title is not up yet, and 3 frames of Space bring it up.
        Player.Close();
        SceneManager.LoadSceneAsync("Root", LoadSceneMode.Additive);
        Frames(8);
        Assert.Equal("[Root]", Player.Status());
        Frames(3, KeyCode.Space);
        Assert.Equal("[Root Title]", Player.Status());
    }

    [Fact]
    public void TitleKeyShowsInfoThenNextKeyStartsStage00()
    {
        Player.Open("Root");
        Assert.Null(GameObject.FindObjectOfType<Text>());
        Play("Space");
        Assert.NotNull(GameObject.FindObjectOfType<Text>());
        Assert.Equal("[Root Title]", Player.Status());
        Play("Mouse0");
        Assert.Equal("[Root StageBase Stage00] GamePlay Zanki: 3", Player.Status());
        Assert.True(GamePlayManager.instance.IsControlable);
        Assert.Contains("StartAnim:Ready", log.ToString());
        Assert.Contains("StartAnim:Start", log.ToString());
    }

    [Fact]
    public void LoadingUnloadsByPatternButRootAndRunsTheCallback()
    {
        StartStage();
        RuleManager.instance.Miss();
        GameStateManager.instance.LoadStage(1);
        Engine.Frame();
        // After a miss and LoadStage, play is expected to be blocked for a frame and allowed again
        // once one more line has run.
        Assert.False(GameStateManager.instance.isPlayable());
        Play("");
        Assert.True(GameStateManager.instance.isPlayable());
        Assert.Equal("[Root StageBase Stage01] GamePlay Zanki: 3", Player.Status());
        GameStateManager.instance.GameClear();
        Play("");
        Assert.Equal("[Root Result]", Player.Status());
    }

    [Fact]
    public void ShootFiresOnlyOnceThePlayIsControllable()
    {
        StartStage();
        RuleManager.instance.StageReset();
        // The shot is pressed while the state is still Ready; it is expected to stay Ready for 10
        // frames, then reach Laser after one more line with exactly one White laser logged.
        GameObject.FindObjectOfType<ShootButton>().OnPointerDown(null);
        Frames(10);
        Assert.Equal(GamePlayManager.State.Ready, GamePlayManager.instance.state);
        Play("");
        Assert.Equal(GamePlayManager.State.Laser, GamePlayManager.instance.state);
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Laser White from"));
    }

    [Fact]
    public void LaserTakesTheColourOfOtherLensesAndPassesItsOwn()
    {
        StartStage();
        Play("shoot");
        var text = log.ToString();
        Assert.Contains("Laser White hit RedLens", text);
        Assert.DoesNotContain("Laser White hit GreenLens", text);
        Assert.Contains("Laser Red from (-0.50, 0.50, 0.00)", text);
        Assert.Contains("Laser Red hit GreenLens", text);
        Assert.Contains("Laser Green from (2.50, 0.50, 0.00)", text);
        var lens = GameObject.FindObjectOfType<ColorLens>();
        Assert.Equal("CrystalRed", lens.GetComponent<MeshRenderer>().material.name);
        // A red laser hitting the red lens must come out unchanged: direction (1, 0, 0) in, (1, 0,
        // 0) out, with a default hit.
        var red = new GameObject().AddComponent<LaserColor>();
        red.SetColor(LaserColor.Color.Red);
        var vector = new Vector3(1, 0, 0);
        Assert.Equal(vector, lens.HitLaserToColorGimmick(red, default, vector));
    }

    [Fact]
    public void GoalLoadsTheNextStageThenResult()
    {
        StartStage();
        // The same shoot-then-X pair costs a life in the misses test; here a later shoot then Z
        // moves on to Stage01, and on Stage01 one shoot and Z reach Result.
        Play("shoot", "X", "shoot", "Z");
        Assert.Equal("[Root StageBase Stage01] GamePlay Zanki: 3", Player.Status());
        Play("shoot", "Z");
        Assert.Equal("[Root Result]", Player.Status());
    }

    [Fact]
    public void MissesCostLivesAndBelowZeroEndInResult()
    {
        StartStage();
        Play("shoot", "X");
        Assert.Equal("[Root StageBase Stage00] GamePlay Zanki: 2", Player.Status());
        Assert.Contains("StartAnim:Miss", log.ToString());
        // After the first miss Zanki is 2; the 0 asserted after three more misses means the extend
        // raised it to 3 (3 - 3 = 0).
        RuleManager.instance.ExtendZanki();
        Play("shoot", "X", "shoot", "X", "shoot", "X", "shoot");
        Assert.Equal("[Root StageBase Stage00] Laser Zanki: 0", Player.Status());
        // With no lives left the next X frames lead to GameOver rather than another retry, and one
        // more line reaches Result.
        Frames(2, KeyCode.X);
        Assert.Equal("[Root StageBase Stage00] GameOver Zanki: 0", Player.Status());
        Play("");
        Assert.Contains("StartAnim:GameOver", log.ToString());
        Assert.Equal("[Root Result]", Player.Status());
    }

    [Fact]
    public void ResultKeyReturnsToTitleAndRestartsItsBgm()
    {
        Player.Open("Root");
        GameStateManager.instance.GameClear();
        Play("");
        Assert.Equal("[Root Result]", Player.Status());
        var oldBgm = GameObject.FindObjectOfType<AudioSource>();
        Play("Z");
        Assert.Equal("[Root Title]", Player.Status());
        var bgm = GameObject.FindObjectOfType<AudioSource>();
        // The old BGM source reads false through the implicit bool, so returning to Title
        // destroyed it and made a new one.
        Assert.False(oldBgm);
        Assert.Equal("bgm_maoudamashii_cyber45", bgm.clip.name);
        Assert.True(bgm.isPlaying);
    }

    [Fact]
    public void GimmicksArePickedMovedTurnedDroppedAndPutBack()
    {
        Player.Open("StageBase", "Stage00");
        var lens = GameObject.FindObjectOfType<ColorLens>().transform;
        var start = new Vector3(0, 0.5f, 0);
        // The camera looks straight down from above the origin, so screen (0, 0) casts onto the
        // lens at (0, 0.5, 0); dragging to (5, 4) moves it to (5, 0.5, 4), keeping its height.
        Play("mouse 0 0 Mouse0", "mouse 5 4");
        Assert.Equal(new Vector3(5, 0.5f, 4), lens.position);
        // The position stays where the drag left it, and the rotation expected is a 30-degree turn
        // about y followed by a 2-degree turn.
        Play("Mouse1", "Mouse0", "mouse 6 6", "right");
        Assert.Equal(new Vector3(5, 0.5f, 4), lens.position);
        Assert.Equal(Quaternion.Euler(0, 30, 0) * Quaternion.Euler(0, 2, 0), lens.rotation);
        Play("reset");
        Assert.Equal(start, lens.position);
        Assert.Equal(Quaternion.identity, lens.rotation);
        // Mouse2 during a drag puts the lens back at its start, as does resetall after it is
        // dropped with Mouse0.
        Play("mouse 0 0 Mouse0", "mouse 5 4", "Mouse2", "mouse 6 6");
        Assert.Equal(start, lens.position);
        Play("mouse 0 0 Mouse0", "mouse 5 4", "Mouse0", "resetall");
        Assert.Equal(start, lens.position);
    }

    [Fact]
    public void StageButtonsStayWithinTheStages()
    {
        StartStage();
        Play("prev");
        Assert.Equal("[Root StageBase Stage00] GamePlay Zanki: 3", Player.Status());
        // prev on the first stage stays on Stage00; two StageReset lines are expected, one from
        // starting the stage and one from prev.
        Assert.Equal(2, log.ToString().Split('\n').Count(l => l.StartsWith("StageReset")));
        Play("next", "next");
        // Two nexts give only one ChangeNextStage and stop at Stage01, so the second press is
        // refused.
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("ChangeNextStage"));
        Assert.Equal("[Root StageBase Stage01] GamePlay Zanki: 3", Player.Status());
        Play("prev", "retry");
        Assert.Equal("[Root StageBase Stage00] GamePlay Zanki: 3", Player.Status());
        StageManager.instance.GoToResult();
        Play("");
        Assert.Equal("[Root Result]", Player.Status());
    }

    [Fact]
    public void StageAloneStartsItselfAndTogglesStagesByNumber()
    {
        // Opened without Root, the stage is already in GamePlay; Alpha2 adds Stage01 beside
        // Stage00, and pressing it again removes Stage01.
        Player.Open("StageBase", "Stage00");
        Assert.Equal("[StageBase Stage00] GamePlay Zanki: 3", Player.Status());
        Play("Alpha2");
        Assert.Equal("[StageBase Stage00 Stage01] GamePlay Zanki: 3", Player.Status());
        Play("Alpha2", "shoot", "Space");
        Assert.Equal("[StageBase Stage00] GamePlay Zanki: 3", Player.Status());
        Assert.Equal(2, log.ToString().Split('\n').Count(l => l.StartsWith("ChangeState:Ready")));
    }

    [Fact]
    public void SoundManagerIsMadeOnFirstUseAndStopsByKind()
    {
        Player.Open("Result");
        // No SoundManager exists until instance is first read; a BGM name asked for as a sound and
        // an unknown BGM name are each logged as missing.
        Assert.Null(SoundManager._instance);
        SoundManager.instance.CallBGM("bgm_maoudamashii_cyber45", Vector3.zero);
        SoundManager.instance.CallSound("bgm_maoudamashii_cyber45", Vector3.zero);
        SoundManager.instance.CallBGM("nothing", Vector3.zero);
        Assert.Contains("Sound Missing :bgm_maoudamashii_cyber45", log.ToString());
        Assert.Contains("BGM Missing :nothing", log.ToString());
        var sounds = SoundManager.instance.transform;
        SoundManager.instance.StopAllSE();
        // Destroys happen at the end of a frame, so a frame runs before each child count: after
        // StopAllSE only the BGM child is left, after StopAllBGM none.
        Engine.Frame();
        Assert.Equal(1, sounds.childCount);
        SoundManager.instance.StopAllBGM();
        Engine.Frame();
        Assert.Equal(0, sounds.childCount);
        SoundManager.instance.CallBGM("bgm_maoudamashii_cyber45", Vector3.zero);
        SoundManager.instance.StopAll();
        Engine.Frame();
        Assert.Equal(0, sounds.childCount);
    }

    [Fact]
    public void RankingTakesScoresInOrderAndIsReadBackAfterARestart()
    {
        Player.Open("Root");
        var score = GameObject.FindObjectOfType<ScoreManager>();
        score.Ranking.Clear();
        score.Ranking.AddRange(new[] { 50, 40, 30, 20, 10 });
        score.CurrentScore = 35;
        // 35 falls between 40 and 30 in 50, 40, 30, 20, 10, so it takes index 2 and 10 drops off
        // the five-entry list; the reset score gives -1 and leaves the list unchanged.
        Assert.Equal(2, score.pushScore());
        score.ResetScore();
        Assert.Equal(-1, score.pushScore());
        var ranking = new[] { 50, 40, 35, 30, 20 };
        Assert.Equal(ranking, score.Ranking);
        // Reopening Root must read the ranking back from PlayerPrefs.txt, where the entry at index
        // 2 is stored as rank2=35.
        Player.Open("Root");
        Assert.Equal(ranking, GameObject.FindObjectOfType<ScoreManager>().Ranking);
        Assert.Contains("rank2=35", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")));
    }

    [Fact]
    public void DoorOpensOverTwoSecondsAndTheCameraShakesBack()
    {
        Player.Open("StageBase", "Stage00");
        var door = GameObject.FindObjectOfType<AutoDoor>().transform;
        var camera = GameObject.FindObjectOfType<Camera>().transform;
        Play("door shake");
        // The door is at z 1.5 after the first line and at z 3 after the second; the shake is
        // random, so only a range is checked for the camera's x until it is put back at (0, 10,
        // 0).
        Assert.Equal(new Vector3(8, 0.5f, 1.5f), door.position);
        Assert.NotEqual(new Vector3(0, 10, 0), camera.position);
        Assert.InRange(camera.position.x, -0.3f, 0.3f);
        Play("");
        Assert.Equal(new Vector3(8, 0.5f, 3), door.position);
        Play("");
        Assert.Equal(new Vector3(0, 10, 0), camera.position);
    }
}
