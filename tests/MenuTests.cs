/*
 * Tests the bus and truck main menus by calling each button method and checking which panel is
 * active, which page was opened, whether quit was requested, which scene loaded and the audio
 * volume. The three constants hold the store pages the menus are expected to open. Panel checks
 * rely on exactly one panel being active after each call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    const string Store = "https://play.google.com/store/apps/details?id=com.lorletor.creepy.clown";
    const string Search = "https://play.google.com/store/search?q=lorletor";
    const string TruckStore = "https://play.google.com/store/apps/details?id=com.example.cargogame";

    [Fact]
    public void BusMenuShowsScoreAndEachButtonActs()
    {
        PlayerPrefs.SetInt("TotalScore", 450);
        // A near-zero time scale before opening checks that the menu resets it to 1.
        Time.timeScale = 0.0001f;
        Open("BusMenu");
        GameStart menu = Find<GameStart>();
        Assert.Equal("450", menu.Scoretxt.text);
        Assert.Equal(1, Time.timeScale);
        Assert.False(menu.ExitWind.activeSelf);

        menu.Rate();
        Assert.Equal(Store, Application.openedURL);
        menu.More();
        Assert.Equal(Search, Application.openedURL);
        // Escape is held across two frames so the menu's per-frame key check sees it, then
        // released.
        Input.held.Add(KeyCode.Escape);
        Engine.Frame();
        Engine.Frame();
        Input.held.Clear();
        Assert.True(menu.ExitWind.activeSelf);
        menu.ExitLater();
        Assert.False(menu.ExitWind.activeSelf);
        // Declining the rate prompt falls through to the exit window.
        menu.RateLater();
        Assert.False(menu.RateWind.activeSelf);
        Assert.True(menu.ExitWind.activeSelf);
        // Cleared so the next check proves RateNow opened the page itself.
        Application.openedURL = null;
        menu.RateWind.SetActive(true);
        menu.RateNow();
        Assert.Equal(Store, Application.openedURL);
        Assert.False(menu.RateWind.activeSelf);
        menu.ExitNow();
        Assert.True(Application.quitRequested);
        menu.PlayLevel();
        Engine.Frame();
        Assert.Equal("InAppPurchase", Application.loadedLevelName);
        // The touch sound is expected exactly eight times across the actions above.
        Assert.Equal(8, AudioSource.played.Count(c => c == menu.Sound_Touch));
    }

    [Fact]
    public void BusMenuVolumeButtonMutesThenUnmutes()
    {
        Open("BusMenu");
        GameStart menu = Find<GameStart>();
        // Each press toggles the volume between 0 and 1 and swaps the button's sprite to match.
        menu.Volume_Button();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(menu.VolumeOff, menu.VolumeButton.GetComponent<Image>().sprite);
        menu.Volume_Button();
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(menu.VolumeOnB, menu.VolumeButton.GetComponent<Image>().sprite);
    }

    /// <summary>
    /// Joins the names of the active panels with commas, so a single name means exactly that panel
    /// is open.
    /// </summary>
    static string Shown(MainMenu m) =>
        string.Join(",", new[] { m.mainPanel, m.ratePanel, m.exitPanel, m.settings }.Where(p => p.activeSelf).Select(p => p.name));

    [Fact]
    public void TruckMenuPanelsLeadToRatingExitAndLevels()
    {
        Open("MainMenu");
        MainMenu menu = Find<MainMenu>();
        Assert.Equal("mainPanel", Shown(menu));
        // Exit asks for a rating first; Later moves on to the exit panel; No returns to the main
        // panel.
        menu.Exit();
        Assert.Equal("ratePanel", Shown(menu));
        menu.Later();
        Assert.Equal("exitPanel", Shown(menu));
        menu.No();
        Assert.Equal("mainPanel", Shown(menu));
        menu.RateUs();
        menu.CloseRatePanel();
        Assert.Equal("mainPanel", Shown(menu));
        menu.RateUs();
        menu.Now();
        Assert.Equal(TruckStore, Application.openedURL);
        Assert.Equal("mainPanel", Shown(menu));
        menu.Settings();
        Assert.Equal("settings", Shown(menu));
        menu.CloseSettingPanel();
        Assert.Equal("mainPanel", Shown(menu));
        menu.moregames();
        Assert.Equal(Search, Application.openedURL);
        menu.Yes();
        Assert.True(Application.quitRequested);
        menu.Play();
        Engine.Frame();
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void SteeringChoiceIsSavedAndClosesSettings()
    {
        Open("MainMenu");
        MainMenu menu = Find<MainMenu>();
        menu.Settings();
        // Choosing tilt saves the choice and closes settings back to the main panel.
        menu.optTilt();
        Assert.Equal("Tilt", PlayerPrefs.GetString("optSteering"));
        Assert.Equal("mainPanel", Shown(menu));
    }

    [Fact]
    public void TruckMenuSoundTogglesWithTheShippedSprites()
    {
        Open("MainMenu");
        MainMenu menu = Find<MainMenu>();
        Image icon = menu.volumeBtn.GetComponent<Image>();
        menu.triggerAudio();
        Assert.Equal(0, AudioListener.volume);
        // The sprites are checked by name, off after muting and on after unmuting.
        Assert.Equal("off", icon.sprite.name);
        menu.triggerAudio();
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("on", icon.sprite.name);
    }
}
