/*
 * Tests the level-selection screen and the truck mode's win flow through the saved keys: "Levels"
 * holds the highest open level and "StarsN" holds the stars for level N. Button(n) finds the
 * button object named by its number, so every check reads the same 12 buttons. Wins are simulated
 * by setting the truck scene's static completion flag and waiting past its panel delay before
 * returning to selection.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    /// <summary>
    /// A level counts as open only when all three hold: clickable, lock hidden and number shown.
    /// </summary>
    static bool Open(Levels l) => l.btn.interactable && !l.LockIcon.activeSelf && l.LevelNo.gameObject.activeSelf;
    static int StarsShown(Levels l) => l.Stars.Count(s => s.activeSelf);

    [Fact]
    public void FreshGameOpensOnlyLevelOne()
    {
        Open("LevelSelection");
        Assert.True(Open(Button(1)));
        Assert.True(Button(1).CurrentLevel.activeSelf);
        Assert.Equal("1", Button(1).LevelNo.text);
        // Range(2, 11) covers buttons 2 to 12, all of which must be locked, not clickable and not
        // marked current.
        Assert.All(Enumerable.Range(2, 11).Select(Button), l => Assert.False(l.btn.interactable || l.CurrentLevel.activeSelf || !l.LockIcon.activeSelf));
    }

    [Fact]
    public void SavedProgressShowsOpenLevelsStarsAndCurrent()
    {
        PlayerPrefs.SetInt("Levels", 3);
        PlayerPrefs.SetInt("Stars1", 2);
        Open("LevelSelection");
        Assert.All(new[] { 1, 2, 3 }.Select(Button), l => Assert.True(Open(l)));
        Assert.False(Button(4).btn.interactable);
        Assert.True(Button(4).LockIcon.activeSelf);
        // The highest open level is the one marked current.
        Assert.True(Button(3).CurrentLevel.activeSelf);
        Assert.False(Button(1).CurrentLevel.activeSelf);
        Assert.Equal(2, StarsShown(Button(1)));
        // Only Stars1 was saved, so level 2 shows no stars.
        Assert.Equal(0, StarsShown(Button(2)));
    }

    [Fact]
    public void IconsLayoutGivesEachButtonItsSprite()
    {
        PlayerPrefs.SetInt("Levels", 2);
        // Loaded with a single frame so the layout flags can be changed before the scene starts on
        // the next frame.
        Application.LoadLevel("LevelSelection");
        Engine.Frame();
        LevelManger manager = Find<LevelManger>();
        manager.zigzag = false;
        manager.icons = true;
        Engine.Frame();
        // Icon n - 1 goes to button n for all 12, while locking still follows Levels = 2.
        Assert.All(Enumerable.Range(1, 12), n => Assert.Same(manager.icon[n - 1], Button(n).btn.image.sprite));
        Assert.True(Open(Button(2)));
        Assert.False(Button(3).btn.interactable);
    }

    [Fact]
    public void PlaySavesTheLevelForBothModesAndOpensLoading()
    {
        PlayerPrefs.SetInt("Levels", 3);
        Open("LevelSelection");
        Button(2).Play();
        Engine.Frame();
        Assert.Equal("Loading", Application.loadedLevelName);
        // The chosen level is saved under three keys so either game mode can read it.
        Assert.All(new[] { "CurrentLevelNumber", "CurrentLevel", "Complete" }, key => Assert.Equal(2, PlayerPrefs.GetInt(key)));
    }

    /// <summary>
    /// Presses the level, lets the truck scene start, flags a win, waits past the roughly 2 s
    /// success delay, then goes back to selection.
    /// </summary>
    static void WinTruckLevel(int level)
    {
        Program.Press(level);
        Engine.Run(0.3f);
        GamePlay.levelCompleted = true;
        Engine.Run(2.1f);
        Assert.True(Find<GamePlay>().success.activeSelf);
        Find<GamePlay>().NextLevel();
        Engine.Run(0.2f);
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void WinningOpensTheNextLevelOnceAndKeepsAStar()
    {
        // Mode is set so the press in WinTruckLevel leads into the GamePlay scene.
        Scenes.Mode = "GamePlay";
        Open("LevelSelection");
        WinTruckLevel(1);
        Assert.True(Open(Button(2)));
        Assert.True(Button(2).CurrentLevel.activeSelf);
        Assert.Equal(1, StarsShown(Button(1)));
        Assert.Equal(1, PlayerPrefs.GetInt("Stars1"));

        // Winning level 1 a second time must not open level 3: Levels stays at 2.
        WinTruckLevel(1);
        Assert.True(Button(2).CurrentLevel.activeSelf);
        Assert.False(Button(3).btn.interactable);
        Assert.Equal(2, PlayerPrefs.GetInt("Levels"));
    }

    [Fact]
    public void WinningTheLastLevelOpensNothingBeyond()
    {
        Scenes.Mode = "GamePlay";
        PlayerPrefs.SetInt("Levels", 12);
        Open("LevelSelection");
        // At the last level a win keeps Levels at 12 and level 12 stays current.
        WinTruckLevel(12);
        Assert.Equal(12, PlayerPrefs.GetInt("Levels"));
        Assert.True(Button(12).CurrentLevel.activeSelf);
    }

    [Fact]
    public void LevelTestChoosesTheTruckLayout()
    {
        PlayerPrefs.SetInt("CurrentLevel", 2);
        Application.LoadLevel("GamePlay");
        Engine.Frame();
        // A LevelTest added after load replaces the saved layout 2 with layout 4 before the scene
        // starts on the next frame.
        new GameObject("LevelTest").AddComponent<LevelTest>().LevelNo = 4;
        Engine.Frame();
        GamePlay play = Find<GamePlay>();
        Assert.Equal(4, play.curLevel);
        // Exactly one layout is shown, and it is the fourth.
        Assert.Equal(new[] { true }, play.Levels.Where(l => l.activeSelf).Select(l => l == play.Levels[3]));
    }
}
