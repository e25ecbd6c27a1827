using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, each through the player's scene and typed commands in a fresh data folder, then
/// the rules that the jobs rest on.
/// </summary>
public class GameTests
{
    string folder;

    /// <summary>
    /// Scene, Engine and saved data are shared statics, so tests run one at a time.
    /// </summary>
    void Launch(bool fresh = true)
    {
        // Quit first, so the last test's objects are gone before the scene loads again.
        Engine.Quit();
        // Launch(false) keeps the last folder, so it acts as a relaunch that reads what the last
        // run saved.
        if (fresh)
            folder = Directory.CreateTempSubdirectory("dots").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Scene.Load();
        Engine.Run(1);
    }

    /// <summary>A first launch played through the tutorial, onto the board.</summary>
    void Play()
    {
        Launch();
        // Stage 1 joins two dots, stage 2 the 4s then the 8s, stage 3 all nine. Each stage gets 2
        // s to close.
        Program.Do("drag 0,0 1,0");
        Program.Do("wait 2");
        Program.Do("drag 0,0 1,0");
        Program.Do("drag 1,0 1,1");
        Program.Do("wait 2");
        Program.Do("drag 0,0 1,0 2,0 2,1 1,1 0,1 0,2 1,2 2,2");
        Program.Do("wait 2");
    }

    static Dot At(int column, int row)
    {
        // Single throws unless exactly one dot has these coordinates.
        return GridDots.instance.dots.Single(d => d.coordinates.column == column && d.coordinates.row == row);
    }

    static string Label(Component dot)
    {
        // Child 1 is the Label, as DotPrefab builds it.
        return dot.transform.GetChild(1).GetComponent<Text>().text;
    }

    /// <summary>
    /// Rows of 2 4 2 4 2 and 8 16 8 16 8 in turn, from the bottom, without stars: no two equal dots
    /// touch. No random stars come after it.
    /// </summary>
    static void Arrange()
    {
        DotsTheme.instance.initiateDots = false;
        for (int row = 0; row < 5; row++)
            for (int column = 0; column < 5; column++)
            {
                At(column, row).ClearDot();
                // The enum order is Dot2, Dot4, Dot8, Dot16. For (3,1) this gives Dot2 + 2 + 1, a
                // 16.
                At(column, row).dotType = DotType.Dot2 + row % 2 * 2 + column % 2;
            }
        Engine.Run(0.1f);
    }

    static void GiveStar(Dot dot)
    {
        dot.hasStars = true;
        UnityEngine.Object.Instantiate(GridDots.instance.stars).transform.SetParent(dot.transform, false);
    }

    /// <summary>Each dot's place, label and star, in a fixed order.</summary>
    static string Board()
    {
        // The key row * 5 + column orders the dots row by row from the bottom: (4,0) is 4, (0,1)
        // is 5.
        return string.Join(" ", GridDots.instance.dots.OrderBy(d => d.coordinates.row * 5 + d.coordinates.column)
            .Select(d => d.coordinates.column + "," + d.coordinates.row + "=" + Label(d) + (d.hasStars ? "*" : "")));
    }

    [Fact]
    public void FirstLaunchShowsTwentyFiveSmallDotsAndTheTutorial()
    {
        Launch();
        Assert.Equal(25, GridDots.instance.dots.Count);
        Assert.All(GridDots.instance.dots, d => Assert.Contains(Label(d), new[] { "2", "4", "8" }));
        Assert.True(UIManager.instance.tutorialPanel.activeSelf);
    }

    [Fact]
    public void TutorialStagesPlayedByDragsCloseIt()
    {
        Launch();
        Program.Do("drag 0,0 1,0");
        Program.Do("wait 2");
        Assert.Equal(new[] { "4", "4", "8" }, Scene.tutorialBoard.dots.Select(Label));
        Program.Do("drag 0,0 1,0");
        Program.Do("drag 1,0 1,1");
        Program.Do("wait 2");
        Assert.Equal(9, Scene.tutorialBoard.dots.Count(d => Label(d) == "2"));
        Program.Do("drag 0,0 1,0 2,0 2,1 1,1 0,1 0,2 1,2 2,2");
        Assert.Equal("16", string.Concat(Scene.tutorialBoard.dots.Select(Label)));
        Assert.False(PlayerPrefs.HasKey("GameStarted"));
        Program.Do("wait 2");
        Assert.False(UIManager.instance.tutorialPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("GameStarted"));
    }

    [Fact]
    public void ThreeFourMergeIntoAnEightWhereTheDragEnded()
    {
        Play();
        GridDots.instance.gameObject.SetActive(false);
        GridDots.instance.gameObject.SetActive(true);
        Arrange();
        At(0, 0).dotType = DotType.Dot4;
        At(2, 0).dotType = DotType.Dot4;
        // Row 0 now reads 4 4 4 4 2.
        Program.Do("drag 0,0 1,0 2,0");
        Assert.Equal("8", Label(At(2, 0)));
        Assert.Equal("8", ScoreManager.scoreText.text);
        // Columns 0 and 1 lose their row 0 dot and drop one row. Column 0 was 4 8 2 8 2 and now
        // starts 8 2 8 2.
        Assert.Equal("8 16 2 4 8 16 2 4", string.Join(" ", Enumerable.Range(0, 4).Select(row => Label(At(0, row)) + " " + Label(At(1, row)))));
        Assert.Contains(Label(At(0, 4)), new[] { "2", "4", "8" });
        // With dotSpace 1 the 5 by 5 board is centred, so columns and rows run from -2 to 2.
        Assert.Equal(0, Vector2.Distance(new Vector2(-2, -2), At(0, 0).transform.localPosition));
    }

    [Fact]
    public void StarsOfAMergedChainGoToTheBalance()
    {
        Play();
        Arrange();
        At(1, 0).dotType = DotType.Dot2;
        GiveStar(At(0, 0));
        GiveStar(At(1, 0));
        Program.Do("drag 0,0 1,0");
        Assert.Equal(2, PlayerPrefs.GetInt(ScoreManager.starValue));
        Assert.False(At(1, 0).hasStars);
        // Only Body and Label remain: the star child is gone.
        Assert.Equal(2, At(1, 0).transform.childCount);
    }

    [Fact]
    public void UndoRestoresTheBoardOnlyWhileUndosAreLeft()
    {
        Play();
        Arrange();
        At(1, 0).dotType = DotType.Dot2;
        At(4, 4).dotType = DotType.Dot8;
        string before = Board();
        Program.Do("drag 0,0 1,0");
        Program.Do("undo");
        Assert.Equal(before, Board());
        // Undos start at 3, and this undo used one.
        Assert.Equal("2 Left", ScoreManager.UndoCount.text);
        Program.Do("drag 0,0 1,0");
        string after = Board();
        // With no undos left, undo leaves the board as it is.
        PlayerPrefs.SetInt(ScoreManager.undoCount, 0);
        Program.Do("undo");
        Assert.Equal(after, Board());
    }

    [Fact]
    public void QuitAndRelaunchContinueTheLatestSavedBoard()
    {
        Play();
        Arrange();
        At(1, 0).dotType = DotType.Dot2;
        GiveStar(At(3, 3));
        Program.Do("drag 0,0 1,0");
        string board = Board();
        Launch(false);
        Assert.Equal(board, Board());
        Assert.Equal("4", ScoreManager.scoreText.text);
        Assert.True(UIManager.instance.welcomePanel.activeSelf);
        Program.Do("continue");
        Program.Do("pause");
        At(3, 0).dotType = DotType.Dot2;
        Program.Do("drag 2,0 3,0");
        board = Board();
        Launch(false);
        Assert.Equal(board, Board());
        Assert.Equal("8", ScoreManager.scoreText.text);
        // Quit while a dot is still moving, where the decimal separator is a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        At(2, 4).MoveToPosition(Vector2.zero, 0);
        Engine.Run(0.1f);
        Vector3[] places = GridDots.instance.dots.Select(d => d.transform.localPosition).ToArray();
        Launch(false);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(places, GridDots.instance.dots.Select(d => d.transform.localPosition));
    }

    /// <summary>No touching pair: after a tap, the board checks, blocks touch for 3 s, then asks.</summary>
    void RunOutOfMoves()
    {
        Play();
        Arrange();
        Program.Do("tap 0,0");
    }

    [Fact]
    public void NoMoreMovesOpensAfterThreeSecondsAndGivingUpEndsTheGame()
    {
        RunOutOfMoves();
        At(1, 0).dotType = DotType.Dot2;
        Program.Do("drag 0,0 1,0");
        // Touch is still blocked after the tap, so this drag scores nothing.
        Assert.Equal("0", ScoreManager.scoreText.text);
        Assert.False(UIManager.instance.noMoreMovesPanel.activeSelf);
        Program.Do("wait 1.5");
        Assert.True(UIManager.instance.noMoreMovesPanel.activeSelf);
        Assert.Contains("Undos: 3 Left | DoubleCost: 10", Program.Screen());
        Program.Do("giveup");
        Assert.True(UIManager.instance.gameOverPanel.activeSelf);
        Launch(false);
        // The game-over state survives a relaunch.
        Assert.True(UIManager.instance.gameOverPanel.activeSelf);
    }

    [Fact]
    public void NewGameGivesAFreshBoardAtScoreZero()
    {
        RunOutOfMoves();
        Program.Do("wait 2.5");
        Program.Do("giveup");
        Program.Do("new");
        Assert.Equal("0", ScoreManager.scoreText.text);
        Assert.Equal(0, PlayerPrefs.GetInt(GameOverSetterScript.gameOver));
        Assert.All(GridDots.instance.dots, d => Assert.Contains(Label(d), new[] { "2", "4", "8" }));
    }

    [Fact]
    public void PowerUpsTakeTheirCostAndNeedEnoughStars()
    {
        Play();
        PlayerPrefs.SetInt(ScoreManager.starValue, 30);
        Launch(false);
        Program.Do("continue");
        Arrange();
        Program.Do("double");
        Program.Do("tap 1,0");
        // Doubling the 4 at (1,0) gives 8.
        Assert.Equal("8", Label(At(1, 0)));
        Program.Do("destroy");
        Program.Do("tap 2,2");
        // Destroying the 2 at (2,2) drops the 8 above it into its place, and the 2 above that one
        // row down.
        Assert.Equal("8 8 2", string.Join(" ", Label(At(2, 1)), Label(At(2, 2)), Label(At(2, 3))));
        string values = string.Concat(GridDots.instance.dots.Select(Label).OrderBy(v => v));
        string board = Board();
        Program.Do("shuffle");
        // A shuffle moves values but keeps the same set of them.
        Assert.Equal(values, string.Concat(GridDots.instance.dots.Select(Label).OrderBy(v => v)));
        Assert.NotEqual(board, Board());
        Assert.Equal(0, PlayerPrefs.GetInt(ScoreManager.starValue));
        board = Board();
        Program.Do("double");
        Program.Do("tap 1,0");
        Program.Do("shuffle");
        // With no stars, neither power changes the board.
        Assert.Equal(board, Board());
    }

    [Fact]
    public void IdleTouchingEqualDotsGlow()
    {
        Play();
        Arrange();
        At(1, 0).dotType = DotType.Dot2;
        Program.Do("tap 4,4");
        // Scene sets board.timeNeeded to 5. The only touching equal pair is (0,0) and (1,0).
        Program.Do("wait 3.5");
        Assert.Equal(1, At(0, 0).transform.localScale.x);
        Program.Do("wait 1");
        Assert.True(At(0, 0).transform.localScale.x > 1 && At(1, 0).transform.localScale.x > 1);
        Assert.Equal(1, At(3, 0).transform.localScale.x);
    }

    [Fact]
    public void SkinsAreBoughtWithStarsAndPutOnTheDots()
    {
        Play();
        PlayerPrefs.SetInt(ScoreManager.starValue, 30);
        Program.Do("skins");
        Program.Do("next");
        Program.Do("choose");
        // 30 stars less the second skin's 25 leaves 5.
        Assert.Contains("[Skins] Label: SELECT | Stars: 5", Program.Screen());
        Program.Do("choose");
        // Sprites("Skin", 5) names the second skin "Skin1".
        Assert.All(GridDots.instance.dots, d => Assert.Equal("Skin1", d.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name));
        Program.Do("next");
        // The third skin costs 50, more than the 5 stars left, so the store opens.
        Program.Do("choose");
        Assert.True(UIManager.instance.storePanel.activeSelf);
    }

    [Fact]
    public void ShotSavesAJpeg()
    {
        Launch();
        Program.Do("shot");
        byte[] jpeg = File.ReadAllBytes(Directory.GetFiles(folder, "*.jpg").Single());
        // Every JPEG file starts with the bytes FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
    }

    [Fact]
    public void MergedValueIsAPowerOfTwoOrCleared()
    {
        Assert.Equal(DotType.Dot4, ScoreCheckDotType.AssignDotType(4));
        Assert.Equal(DotType.Dot4096, ScoreCheckDotType.AssignDotType(4096));
        // 2 gives Cleared too, though it is a power of two.
        Assert.Equal(DotType.Cleared, ScoreCheckDotType.AssignDotType(2));
        Assert.Equal(DotType.Cleared, ScoreCheckDotType.AssignDotType(12));
    }

    [Fact]
    public void ChainTakesEqualDotsOneStepAwayOnce()
    {
        Play();
        Arrange();
        At(1, 1).dotType = DotType.Dot2;
        Program.Do("drag 0,0 2,0");
        Program.Do("drag 0,0 1,0");
        Assert.Equal("0", ScoreManager.scoreText.text);
        // The chain steps diagonally, and the repeated (1,1) is taken once.
        Program.Do("drag 0,0 1,1 2,0 1,1");
        Assert.Equal("4", ScoreManager.scoreText.text);
        Assert.Equal("4", Label(At(2, 0)));
    }

    [Fact]
    public void ThemeShowsEachValuesColourAndLabel()
    {
        Play();
        Dot dot = At(0, 0);
        foreach (DotType type in Enum.GetValues(typeof(DotType)).Cast<DotType>().Where(t => t >= DotType.Dot2))
        {
            dot.dotType = type;
            Assert.Equal(DotsTheme.instance.GetColour(type), dot.GetComponent<Image>().color);
            Assert.Equal(DotsTheme.instance.GetColour(type), dot.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
            // These are the fields Scene fills with each label. "Dot1024" becomes "Dot1K" and
            // "Dot4096" becomes "Dot4K".
            Assert.Equal(typeof(DotsTheme).GetField(type.ToString().Replace("024", "K").Replace("048", "K").Replace("096", "K")).GetValue(DotsTheme.instance), Label(dot));
        }
    }
}
