/*
 * Drives the game through Game.Launch and Game.Command, then checks scene objects, save values and
 * printed lines. The constructor points Console at a fresh StringWriter and launches into a save
 * folder unique to the test. Run empties that writer first, so it returns only what its own
 * commands printed. The helpers below reach live objects through DataManager.Instance and
 * GameObject.Find, so a write to Data changes what the game next reads and saves. Tests run one at
 * a time because the world, Console.Out, the random state and the environment variable are all
 * process-wide.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the game as the example host does, in an empty world with a save folder of its own, gives it
// the host's commands and reads what the game and the stand-ins print.
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, and each instance gets a new folder name, so no
    /// save carries over from one test to another.
    /// </summary>
    readonly string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Game.Launch(save);
    }

    /// <summary>
    /// Deletes the folder together with the save files written into it.
    /// </summary>
    public void Dispose() => Directory.Delete(save, true);

    string Run(params string[] commands)
    {
        // Clearing first means the returned text holds only this call's output, not the launch's
        // or an earlier Run's.
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Game.Command(command);
        return output.ToString();
    }

    /// <summary>
    /// The live array, not a copy: writing an element changes what the game reads next and what its
    /// next save writes.
    /// </summary>
    static int[] Data => DataManager.Instance.saveData;
    static FileClass SaveFile => DataManager.Instance.GetComponent<FileClass>();
    static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static Image Picture(string name) => GameObject.Find(name).GetComponent<Image>();
    static Button Press(string name) => GameObject.Find(name).GetComponent<Button>();

    /// <summary>
    /// LoadLevel only asks for the scene. Wait 0.05 runs 3 frames: the first loads the scene at its
    /// end, and the second gives the new objects Start.
    /// </summary>
    static void Reload(string scene)
    {
        Application.LoadLevel(scene);
        Game.Command("wait 0.05");
    }

    [Fact]
    public void IntroPlaysJingleFadesLogoAtThreeSecondsThenStartsMusicAndHidesIt()
    {
        // 2.9 s is 174 frames: by then the jingle has played and the logo image is still fully
        // opaque.
        Assert.Contains("Sound: Jingle plays", Run("wait 2.9"));
        Assert.Equal(1, Picture("RogoImage").alpha);
        // 0.2 s later both logo images are at alpha 0 and the music has not begun. A second later
        // the music plays and both logo objects are gone.
        Assert.DoesNotContain("DataManager plays", Run("wait 0.2"));
        Assert.Equal(0, Picture("Rogo").alpha);
        Assert.Equal(0, Picture("RogoImage").alpha);
        Assert.Contains("Sound: DataManager plays", Run("wait 1"));
        Assert.Null(GameObject.Find("Rogo"));
        Assert.Null(GameObject.Find("RogoImage"));
    }

    [Fact]
    public void LaterTitleLoadHidesLogoAtOnceAndKeepsOneDataManager()
    {
        Run("wait 0.1");
        DataManager manager = DataManager.Instance;
        Application.LoadLevel("TitleScene");
        // A second TitleScene load plays no jingle and shows no logo.
        Assert.DoesNotContain("Jingle", Run("wait 0.05"));
        Assert.Null(GameObject.Find("Rogo"));
        // Exactly one DataManager is active, and it is the one from the first load.
        Assert.Same(manager, Assert.Single(UnityEngine.Object.FindObjectsOfType<DataManager>()));
    }

    [Fact]
    public void TitleButtonsOpenCreditsStartAndQuit()
    {
        Run("click Credit");
        Assert.NotNull(GameObject.Find("CreditPanel"));
        Run("tap");
        // A tap closes the credit panel again.
        Assert.Null(GameObject.Find("CreditPanel"));
        bool quit = false;
        // Application.Quit here only raises quitting, so the test goes on. Game's own quit flag is
        // set as well, and the next Launch clears it.
        Application.quitting += () => quit = true;
        Run("click Finish");
        Assert.True(quit);
        Run("click Start");
        Assert.NotNull(GameObject.Find("SelectScene"));
    }

    [Fact]
    public void FirstLaunchWritesTheDefaultSaveEncoded()
    {
        // A new save holds the fixed first field, then 1, then six zeros.
        Assert.Equal("142401\t1\t0\t0\t0\t0\t0\t0", SaveFile.readFileAscDec("Savedata.dat"));
        // The file's bytes do not contain the first field as plain ASCII, so the save is stored
        // encoded.
        Assert.DoesNotContain("142401", Encoding.ASCII.GetString(SaveFile.readFile("Savedata.dat")));
    }

    [Fact]
    public void ChangedSaveIsReadBackAtTheNextLaunch()
    {
        Data[0] = 3;
        Data[1] = 250;
        DataManager.Instance.Save();
        // The relaunch reads the changed values back from the file.
        Game.Launch(save);
        Assert.Equal(new[] { 3, 250, 0, 0, 0, 0, 0 }, Data);
    }

    [Fact]
    public void SaveWithAnotherOrDamagedCheckNumberGivesTheDefault()
    {
        // A first field other than 142401 makes the game use the default values and rewrite the
        // file with them.
        SaveFile.writeFileAscEnc("Savedata.dat", "142400\t9\t9\t9\t9\t9\t9\t9");
        Game.Launch(save);
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0 }, Data);
        Assert.Equal("142401\t1\t0\t0\t0\t0\t0\t0", SaveFile.readFileAscDec("Savedata.dat"));
        // A NUL inside the first field also fails the check.
        SaveFile.writeFileAscEnc("Savedata.dat", "14\u00002\t9\t9\t9\t9\t9\t9\t9");
        Game.Launch(save);
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0 }, Data);
        // A NUL inside a later field passes the check: that field reads as 0 and the other fields
        // are kept.
        SaveFile.writeFileAscEnc("Savedata.dat", "142401\t4\t3\u00000\t9\t9\t9\t9\t9");
        Game.Launch(save);
        Assert.Equal(new[] { 4, 0, 9, 9, 9, 9, 9 }, Data);
    }

    [Fact]
    public void SelectShowsTheDayAndEachChapterOnlyPastItsPoints()
    {
        Data[0] = 5;
        Run("click Start");
        Assert.Equal("5日目", Label("Day"));
        // Each of Chapter1 to Chapter3 shows only when the points are above its limit. For
        // example, at 400 points Chapter2 is missing and at 401 it is there.
        int[] limits = { 110, 400, 1000 };
        for (int chapter = 1; chapter <= 3; chapter++)
            for (int points = limits[chapter - 1]; points <= limits[chapter - 1] + 1; points++)
            {
                Data[1] = points;
                Reload("SelectScene");
                Assert.Equal(points > limits[chapter - 1], GameObject.Find("Chapter" + chapter) != null);
            }
    }

    [Fact]
    public void ChapterButtonSetsTheStateAndPlaysThatChapter()
    {
        // 111 is above Chapter1's limit of 110, so its button exists to be clicked.
        Data[1] = 111;
        Run("click Start", "click Chapter1", "wait 2");
        Assert.Equal(SelectState.Chapter1, DataManager.Instance.GetState());
        Assert.Equal(1, Data[3]);
        Assert.Equal("今日は外に出てみない？", Label("Message"));
    }

    [Fact]
    public void PastTwoThousandPointsAnyButtonStartsTheEndingOnce()
    {
        Data[1] = 2001;
        Run("click Start", "click Chapter2", "wait 2");
        Assert.Equal(SelectState.Ending, DataManager.Instance.GetState());
        // Data[6] set to 1 marks the ending as seen. After a reload, the same button plays
        // Chapter2 itself, so the ending comes only once.
        Assert.Equal(1, Data[6]);
        Assert.Equal("お話は、今日でおしまい。", Label("Message"));
        Reload("SelectScene");
        Run("click Chapter2");
        Assert.Equal(SelectState.Chapter2, DataManager.Instance.GetState());
    }

    [Fact]
    public void StoryTypesLinesAdvancesOnTapsThenRaisesDayAndPointsAndReturnsToTitle()
    {
        const string first = "はじめまして。わたしはユイ。";
        Run("click Start", "click Chapter0", "wait 0.1");
        Assert.Equal(1, Data[2]);
        Assert.Equal("ユイ", Label("Name"));
        // Assert.StartsWith takes the expected start first. The message shown so far is a
        // beginning of the first line, still short of all of it, because the line is being typed
        // out.
        Assert.StartsWith(Label("Message"), first);
        Assert.NotEqual(first, Label("Message"));
        Assert.Equal("room", Picture("Background").sprite.name);
        // One tap shows the whole line at once; the next tap moves on to the second line.
        Run("tap", "wait 0.2");
        Assert.Equal(first, Label("Message"));
        string next = Run("tap", "wait 1");
        Assert.Contains("Live2D: motion nod starts", next);
        Assert.Contains("Live2D: model hidden", next);
        Assert.Equal("street", Picture("Background").sprite.name);
        Assert.Equal("（窓の外で、風が鳴った。）", Label("Message"));
        // Seeding Random fixes the branch the last line takes: seed 1 gives the effect here, and
        // seed 4 gives the cut-in in the next test.
        Random.InitState(1);
        string last = Run("tap", "wait 0.1");
        Assert.Contains("Live2D: motion wave starts", last);
        Assert.Contains("Live2D: model drawn", last);
        Assert.NotNull(GameObject.Find("Effect(Clone)"));
        // Day 1 became 2 and the points became 30 when the last line came.
        Assert.Equal(new[] { 2, 30 }, Data.Take(2));
        // The title returns between 2.8 s and 3.0 s after the last tap. The save then holds day 2,
        // 30 points and the 1 in Data[2].
        Run("wait 2.8");
        Assert.Null(GameObject.Find("TitleScene"));
        Run("wait 0.2");
        Assert.NotNull(GameObject.Find("TitleScene"));
        Assert.Equal("142401\t2\t30\t1\t0\t0\t0\t0", SaveFile.readFileAscDec("Savedata.dat"));
    }

    [Fact]
    public void LastLineOpensTheCutinAdOnTheOtherBranch()
    {
        Run("click Start", "click Chapter0", "wait 1", "tap", "wait 1");
        Random.InitState(4);
        Assert.Contains("AppC Cloud: cut-in shown", Run("tap"));
    }

    [Fact]
    public void AfterChapterZerosFourPartsALoopLinePlaysAndTheDigitsShowThePoints()
    {
        // With Data[2] at 4, chapter 0 plays one line from Loop_00 or Loop_01 and leaves Data[2]
        // at 4. In those files the message is the second tab field of each line.
        Data[1] = 120;
        Data[2] = 4;
        Run("click Start", "click Chapter0", "wait 1");
        Assert.Equal(4, Data[2]);
        string[] loops = new[] { "Loop_00", "Loop_01" }
            .SelectMany(f => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Text", f + ".txt")))
            .Select(line => line.Split('\t')[1]).ToArray();
        Assert.Contains(Label("Message"), loops);
        // Point0 to Point3 hold the digits of 120 counted from the ones up: 0, 2, 1, 0.
        Assert.Equal(new[] { "number_0", "number_2", "number_1", "number_0" },
            Enumerable.Range(0, 4).Select(i => Picture("Point" + i).sprite.name));
    }

    [Fact]
    public void TouchEndsOnTheEndedPhaseNotOnMoved()
    {
        // Touches are set directly and no frame runs, so InputEx sees exactly these phases.
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved } };
        Assert.False(InputEx.IsTouchEnded);
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
        Assert.True(InputEx.IsTouchEnded);
    }

    [Fact]
    public void MotionButtonPlaysMotionsInTurnAndIdleFollowsOneThatEnds()
    {
        // The Motion button starts nod, wave and idle in turn. After a fourth click, idle starts
        // again only once that motion has ended, between 1.9 s and 2.1 s later.
        Run("click Start", "click Chapter0");
        Assert.Contains("motion nod starts", Run("click Motion"));
        Assert.Contains("motion wave starts", Run("click Motion"));
        Assert.Contains("motion idle starts", Run("click Motion"));
        Run("click Motion");
        Assert.DoesNotContain("idle", Run("wait 1.9"));
        Assert.Contains("motion idle starts", Run("wait 0.2"));
    }

    [Fact]
    public void AdButtonsReachTheSdkWithTheirPlacementsWhileNoAdIsInFront()
    {
        Run("click Start", "click Chapter0");
        // Each show is preceded by a hide of the same view, and it prints the placement the game
        // passes.
        Assert.Contains("simple view hidden\nAppC Cloud: simple view shown at BOTTOM", Run("click AdSimpleButton"));
        Assert.Contains("move icon hidden\nAppC Cloud: move icon shown at BOTTOM RIGHT", Run("click AdMoveIconButton"));
        Assert.Contains("match-app view hidden\nAppC Cloud: match-app view shown at BOTTOM RIGHT", Run("click AdMatchAppButton"));
        Assert.Contains("marquee hidden\nAppC Cloud: marquee shown at TOP", Run("click AdMarqueeButton"));
        Assert.Contains("app list opened", Run("click AdListViewButton"));
        // While the app list counts as in front, neither button prints anything. Hiding all views
        // ends that state.
        Assert.DoesNotContain("AppC", Run("click AdCutinButton", "click AdSimpleButton"));
        Assert.Contains("all views hidden", Run("click AdAllHideButton"));
        Assert.Contains("cut-in shown", Run("click AdCutinButton"));
    }

    [Fact]
    public void OnIPhoneFourAdButtonsShowButCannotBeClicked()
    {
        // Application.platform reads the variable on every use. It is set only while the scenes
        // are made and is cleared in finally so other tests see the default.
        Environment.SetEnvironmentVariable("RUNTIME_PLATFORM", "IPhonePlayer");
        try
        {
            Run("click Start", "click Chapter0");
        }
        finally
        {
            Environment.SetEnvironmentVariable("RUNTIME_PLATFORM", null);
        }
        // On iPhone the buttons for these four views are not interactable while the cut-in's
        // button is, and clicking one of them sends nothing.
        foreach (string name in new[] { "AdSimpleButton", "AdMoveIconButton", "AdListViewButton", "AdMarqueeButton" })
            Assert.False(Press(name).interactable);
        Assert.True(Press("AdCutinButton").interactable);
        Assert.DoesNotContain("simple view", Run("click AdSimpleButton"));
    }
}
