/*
 * Plays command lines through Program.Run, then inspects the handler's objects, the clock and
 * saved values directly. Saved values, time scale, the scene and the three Instance fields are all
 * static and shared, so the constructor resets them before every test and parallel runs are turned
 * off. Each test loads a scene, which rebuilds its objects and scripts from scratch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test plays typed lines through the start, as a player would.
public class GameTests
{
    static GameOverAndCompleteHandler H => GameOverAndCompleteHandler.Instance;

    public GameTests()
    {
        // Clears every saved value, so level, controls, completed count and stars read as 0 or
        // empty unless a test sets them.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        GameOverAndCompleteHandler.Instance = null;
        Timer2.Instance = null;
        LevelComplete.Instance = null;
    }

    static void Play(params string[] lines)
    {
        foreach (var line in lines)
            Program.Run(line);
    }

    static bool Hidden(params GameObject[] objects) => !objects.Any(o => o.activeSelf);

    static GameObject Child(GameObject parent, int index) => parent.transform.GetChild(index).gameObject;

    [Fact]
    public void PauseStopsTimeAndTheClockAndHidesTheHud()
    {
        Play("load Level1", "PauseFunc");
        var fill = Timer2.Instance.clock.fillAmount;
        // At time scale 0 each of the 100 frames has a deltaTime of 0, so the fill read before
        // must stay the same.
        Play("wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(fill, Timer2.Instance.clock.fillAmount);
        Assert.True(Hidden(H.pause, H.timerBar, H.steering, Child(H.rightArrow, 0), H.gearPanel, H.gas, H.pick_Image));
        Assert.False(H.levelManagerAudioSource.GetComponent<AudioSource>().enabled);
        Assert.True(H.pausePanel.activeSelf);
    }

    [Theory]
    [InlineData(4, "Steering", true, true, false)]
    [InlineData(12, "Arrows", true, false, true)]
    [InlineData(1, "Wheel", false, false, false)]
    public void ResumeBringsBackTheHudForTheLevelAndTheControls(int level, string controls, bool fuel, bool steering, bool arrows)
    {
        // The scene is just named Level; the rows differ only in the saved Level and Controls,
        // which decide whether fuel or timer text shows and which steering shows.
        Play($"set Level {level}", $"set Controls {controls}", "load Level", "PauseFunc", "wait 1", "Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(H.pausePanel.activeSelf);
        Assert.True(new[] { H.pause, H.timerBar, H.dashboard, H.gearPanel, H.gas }.All(o => o.activeSelf));
        Assert.True(H.levelManagerAudioSource.GetComponent<AudioSource>().enabled);
        Assert.Equal(fuel, H.fuelText.activeSelf);
        Assert.Equal(!fuel, H.timerText.activeSelf);
        Assert.Equal(steering, H.steering.activeSelf);
        Assert.Equal(arrows, H.leftArrow.activeSelf);
        Assert.Equal(arrows, Child(H.rightArrow, 0).activeSelf);
        Play("wait 1");
        // Resumed time counts again: 50 frames of 0.02 s with the default levelTime of 100 take
        // 0.01 off the fill, well past 0.005.
        Assert.True(Timer2.Instance.clock.fillAmount < 0.995);
    }

    [Theory]
    [InlineData(1, 3, false, true)]
    [InlineData(2, 4, false, false)]
    [InlineData(3, 5, true, false)]
    public void GearsSwitchTheHighlightTheInputAndParking(int gear, int highlight, bool input, bool parked)
    {
        // gear % 3 + 1 first picks another gear (1 gives 2, 2 gives 3, 3 gives 1), so the tested
        // call always changes gear; gear 1 shows P and parks, and only gear 3, D, enables gas and
        // brake.
        Play("load Level1", $"GearPanelFunc {gear % 3 + 1}", $"GearPanelFunc {gear}");
        for (var i = 3; i <= 5; i++)
            Assert.Equal(i == highlight, Child(H.gearPanel, i).activeSelf);
        Assert.Equal(input, H.gas.GetComponent<RCC_UIController>().enabled);
        Assert.Equal(input, H.brake.GetComponent<RCC_UIController>().enabled);
        Assert.Equal(parked, H.parkingPoint);
    }

    [Fact]
    public void HornPlays()
    {
        Play("load Level1", "Horn");
        Assert.True(H.horn.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void DashboardGoesOffAndOnForTheCamera()
    {
        Play("load Level1", "DashboardOffForCameraPositionChange");
        Assert.False(H.dashboard.activeSelf);
        Play("DashboardOnForCameraPositionChange");
        Assert.True(H.dashboard.activeSelf);
    }

    [Fact]
    public void GameOverHidesTheHudAndShowsItsPanel()
    {
        Play("load Level1", "GameOverFunc");
        Assert.True(Hidden(H.pause, H.timerBar, Child(H.leftArrow, 0), H.gas, H.pickPassenger_Indicator));
        Assert.False(H.levelManagerAudioSource.GetComponent<AudioSource>().enabled);
        Assert.True(H.gameOver.activeSelf);
    }

    [Fact]
    public void TimeIsOverWhenTheClockRunsOut()
    {
        // 99 s is 4950 frames of 0.0002 each, leaving about 0.01 of fill with time not yet over; 2
        // s more take 0.02, so the fill clamps to 0 and TimeOverFunc runs.
        Play("load Level1", "wait 99");
        Assert.True(H.timerBar.activeSelf);
        Play("wait 2");
        Assert.Equal(0, Timer2.Instance.clock.fillAmount);
        Assert.True(Hidden(H.pause, H.timerBar, H.gas, H.dropPassenger_Indicator));
        Assert.False(H.levelManagerAudioSource.GetComponent<AudioSource>().enabled);
        Assert.True(H.TimeOver.activeSelf);
        Assert.False(H.gameOver.activeSelf);
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(3, 2)]
    [InlineData(10, 1)]
    public void ParkedAtTheFinishCompletesTheLevelWithStarsAndUnlocksTheNext(int seconds, int stars)
    {
        // Stars fall with the seconds waited before parking: 1 s gives 3, 3 s gives 2, 10 s gives
        // 1; a second park a second later still leaves BussLevelCompleted raised once, from 2 to
        // 3.
        Play("set Level 2", "set BussLevelCompleted 2", "load Level2", $"wait {seconds}", "GearPanelFunc 1", "park", "wait 1", "park");
        Assert.Equal(stars, PlayerPrefs.GetInt("LevelKey2"));
        Assert.True(H.levelComplete.activeSelf);
        Assert.True(Hidden(H.pause, H.timerBar, Child(H.rightArrow, 0), H.gas, H.levelsIconText));
        Assert.False(H.levelManagerAudioSource.GetComponent<AudioSource>().enabled);
        Assert.Equal(3, PlayerPrefs.GetInt("BussLevelCompleted"));
    }

    [Fact]
    public void ReplayingAnEarlierLevelUnlocksNothing()
    {
        // With BussLevelCompleted at 2, finishing level 1 leaves it at 2.
        Play("set Level 1", "set BussLevelCompleted 2", "load Level1", "GearPanelFunc 1", "park");
        Assert.True(H.levelComplete.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("BussLevelCompleted"));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void AtTheFinishOutOfParkingNothingHappens(int gear)
    {
        // Leaving P for N or D before the trigger means no completion, no stars and no unlock.
        Play("set Level 1", "load Level1", "GearPanelFunc 1", $"GearPanelFunc {gear}", "park");
        Assert.False(H.levelComplete.activeSelf);
        Assert.True(H.timerBar.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelKey1"));
        Assert.Equal(0, PlayerPrefs.GetInt("BussLevelCompleted"));
    }

    [Fact]
    public void RestartGivesAFreshLevelAndMainMenuLeavesIt()
    {
        // Restart leaves Level3 active with a clock back near full, not the roughly 0.95 left
        // after 5 s.
        Play("load Level3", "wait 5", "Restart");
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        Assert.True(Timer2.Instance.clock.fillAmount > 0.999);
        // The MainMenu command switches the scene to the menu.
        Play("MainMenu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelIconsUnlockUpToTheCompletedLevel()
    {
        // With nothing saved only icon 1 is unlocked; the trailing newline makes sure no further
        // numbers follow.
        Assert.Contains("unlocked: 1\n", Program.Run("load MainMenu"));
        Play("set BussLevelCompleted 3");
        Assert.Contains("unlocked: 1 2 3\n", Program.Run("load MainMenu"));
    }
}
