/*
 * Hides the driving HUD and touch controls and shows one end or pause panel, restores the HUD on
 * resume, and also handles gear selection, dashboard toggling, the horn and scene reloads. Start
 * must run before anything else, because it sets the static Instance, the horn AudioSource and the
 * cached level number. The level-complete trigger checks the shared parkingPoint flag, which only
 * GearPanelFunc sets, and then calls LevelCompleteFunc here. That method turns the timer clock's
 * fill into a star count and saves it in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverAndCompleteHandler : MonoBehaviour
{
    /// <summary>
    /// HUD objects toggled as a group; for rightArrow and leftArrow the first child is also
    /// switched on its own.
    /// </summary>
    public GameObject pause, camera, timerText, timerBar, fuelText, steering, rightArrow, leftArrow, dashboard, kmh, kmhLebel, indicators, gearPanel, coins, brake, gas, levelsIconText, levelComplete, gameOver, pausePanel, TimeOver;
    /// <summary>
    /// True only after gear 1 (parking) is chosen; the finish trigger completes the level only
    /// while this is set.
    /// </summary>
    public bool parkingPoint;
    public GameObject levelManagerAudioSource;
    public GameObject horn;
    public GameObject pickPassenger_Indicator, dropPassenger_Indicator, pick_Image;

    AudioSource pHorn;
    /// <summary>
    /// Assigned in Start, so it is null until this component has started, and the last instance to
    /// start wins.
    /// </summary>
    public static GameOverAndCompleteHandler Instance;
    /// <summary>
    /// Kept in a field, so if no star branch matches it keeps its earlier value, 0 at first.
    /// </summary>
    int stars;
    LevelManager TempL;
    /// <summary>
    /// Read once in Start, so a star rating is saved under the level number from when the scene
    /// began.
    /// </summary>
    int level;
    // Use this for initialization
    void Start()
    {
        // The horn object needs an AudioSource, or Horn() fails.
        pHorn = horn.GetComponent<AudioSource>();
        Instance = this;
        parkingPoint = false;
        level = PlayerPrefs.GetInt("Level");

    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void Restart()
    {
        // Reloading the active scene by name rebuilds it, so every field here starts fresh.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LevelCompleteFunc()
    {
        // The HUD is hidden before the result panel is shown.
        pause.SetActive(false);
        camera.SetActive(false);
        timerText.SetActive(false);
        timerBar.SetActive(false);
        fuelText.SetActive(false);
        steering.SetActive(false);
        dashboard.SetActive(false);
        kmh.SetActive(false);
        kmhLebel.SetActive(false);
        indicators.SetActive(false);
        gearPanel.SetActive(false);
        coins.SetActive(false);
        brake.SetActive(false);
        gas.SetActive(false);
        levelsIconText.SetActive(false);

        rightArrow.SetActive(false);
        // The child is also turned off on its own because Resume turns it back on on its own;
        // turning off only the parent would leave the child's flag on.
        rightArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        leftArrow.SetActive(false);
        leftArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);

        // Turning off the AudioSource component on the level manager object silences its sound.
        levelManagerAudioSource.GetComponent<AudioSource>().enabled = false;

        /*Special calculations for star rating on basis of avaliable time 
		 * - Intially (100%) is timer clock fill
		 * - 98% is timer clock fill
		 * - 95% is timer clock fill
		 */
        if (Timer2.Instance.clock.fillAmount > 0.98)
        {
            // Fill starts at 1 and drops as time runs, so a higher fill gives more stars: fill
            // 0.99 gives 3 stars, 0.97 gives 2, 0.90 gives 1.
            stars = 3;
        }
        else if (Timer2.Instance.clock.fillAmount < 0.98 && Timer2.Instance.clock.fillAmount > 0.95)
        {
            stars = 2;
        }
        else if (Timer2.Instance.clock.fillAmount < 0.95)
        {
            stars = 1;
        }

        // For example, level 3 with 2 stars stores 2 under "LevelKey3" and overwrites any earlier
        // rating for that level, even a higher one.
        PlayerPrefs.SetInt("LevelKey" + level, stars);

        levelComplete.SetActive(true);
    }

    /// <summary>
    /// Hides the same HUD as LevelCompleteFunc plus the passenger indicators, and saves no stars.
    /// </summary>
    public void GameOverFunc()
    {
        rightArrow.SetActive(false);
        rightArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        leftArrow.SetActive(false);
        leftArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        pause.SetActive(false);
        camera.SetActive(false);
        timerText.SetActive(false);
        timerBar.SetActive(false);
        fuelText.SetActive(false);
        steering.SetActive(false);
        dashboard.SetActive(false);
        kmh.SetActive(false);
        kmhLebel.SetActive(false);
        indicators.SetActive(false);
        gearPanel.SetActive(false);
        coins.SetActive(false);
        brake.SetActive(false);
        gas.SetActive(false);
        levelsIconText.SetActive(false);
        pickPassenger_Indicator.SetActive(false);
        dropPassenger_Indicator.SetActive(false);
        pick_Image.SetActive(false);
        levelManagerAudioSource.GetComponent<AudioSource>().enabled = false;
        gameOver.SetActive(true);
    }

    public void TimeOverFunc()
    {
        rightArrow.SetActive(false);
        rightArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        leftArrow.SetActive(false);
        leftArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        pause.SetActive(false);
        camera.SetActive(false);
        timerText.SetActive(false);
        timerBar.SetActive(false);
        fuelText.SetActive(false);
        steering.SetActive(false);
        dashboard.SetActive(false);
        kmh.SetActive(false);
        kmhLebel.SetActive(false);
        indicators.SetActive(false);
        gearPanel.SetActive(false);
        coins.SetActive(false);
        brake.SetActive(false);
        gas.SetActive(false);
        levelsIconText.SetActive(false);
        pickPassenger_Indicator.SetActive(false);
        dropPassenger_Indicator.SetActive(false);
        pick_Image.SetActive(false);
        levelManagerAudioSource.GetComponent<AudioSource>().enabled = false;
        // Time over shows its own panel rather than the game-over one.
        TimeOver.SetActive(true);
    }

    public void PauseFunc()
    {
        // A timeScale of 0 halts time-scaled movement and timers while the pause panel is up;
        // Resume sets it back to 1.
        Time.timeScale = 0;
        pause.SetActive(false);
        camera.SetActive(false);
        timerText.SetActive(false);
        timerBar.SetActive(false);
        fuelText.SetActive(false);
        steering.SetActive(false);
        rightArrow.SetActive(false);
        rightArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        leftArrow.SetActive(false);
        leftArrow.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        dashboard.SetActive(false);
        kmh.SetActive(false);
        kmhLebel.SetActive(false);
        indicators.SetActive(false);
        gearPanel.SetActive(false);
        coins.SetActive(false);
        brake.SetActive(false);
        gas.SetActive(false);
        levelsIconText.SetActive(false);
        pickPassenger_Indicator.SetActive(false);
        dropPassenger_Indicator.SetActive(false);
        pick_Image.SetActive(false);
        levelManagerAudioSource.GetComponent<AudioSource>().enabled = false;
        pausePanel.SetActive(true);
    }

    public void Resume()
    {
        // Resume shows only the widgets that fit the saved level and control mode, not every
        // widget that pause hid.
        Time.timeScale = 1;
        pause.SetActive(true);
        camera.SetActive(true);
        timerBar.SetActive(true);
        dashboard.SetActive(true);
        kmh.SetActive(true);
        kmhLebel.SetActive(true);
        indicators.SetActive(true);
        gearPanel.SetActive(true);
        coins.SetActive(true);
        brake.SetActive(true);
        gas.SetActive(true);
        levelsIconText.SetActive(true);
        levelManagerAudioSource.GetComponent<AudioSource>().enabled = true;

        // Levels 4 and 12 show the fuel text in place of the timer text.
        if (PlayerPrefs.GetInt("Level") == 4 || PlayerPrefs.GetInt("Level") == 12)
        {
            fuelText.SetActive(true);
        }
        else
        {
            timerText.SetActive(true);
        }
        // Any "Controls" value other than "Steering" or "Arrows" leaves both the wheel and the
        // arrows hidden.
        if (PlayerPrefs.GetString("Controls") == "Steering")
        {
            steering.SetActive(true);
        }
        else if (PlayerPrefs.GetString("Controls") == "Arrows")
        {
            rightArrow.SetActive(true);
            rightArrow.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            leftArrow.SetActive(true);
            leftArrow.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }

        pausePanel.SetActive(false);
    }


    /// <summary>
    /// Any gear value other than 1, 2 or 3 changes nothing.
    /// </summary>
    public void GearPanelFunc(int gear)
    {
        //1 for Parking, 2 for Neutral, 3 for Drive
        if (gear == 1)
        {
            parkingPoint = true;
            // Gear panel children 3, 4 and 5 mark parking, neutral and drive, and exactly one of
            // them is shown for each valid gear.
            gearPanel.gameObject.transform.GetChild(5).gameObject.SetActive(false);
            gearPanel.gameObject.transform.GetChild(4).gameObject.SetActive(false);
            gearPanel.gameObject.transform.GetChild(3).gameObject.SetActive(true);
            // The gas and brake controllers are turned off in parking and neutral and turned back
            // on only in drive.
            gas.GetComponent<RCC_UIController>().enabled = false;
            brake.GetComponent<RCC_UIController>().enabled = false;

        }
        else if (gear == 2)
        {
            gearPanel.gameObject.transform.GetChild(5).gameObject.SetActive(false);
            gearPanel.gameObject.transform.GetChild(4).gameObject.SetActive(true);
            gearPanel.gameObject.transform.GetChild(3).gameObject.SetActive(false);
            parkingPoint = false;
            gas.GetComponent<RCC_UIController>().enabled = false;
            brake.GetComponent<RCC_UIController>().enabled = false;
        }
        else if (gear == 3)
        {
            // Drive is the only gear that re-enables pedal input, so the bus can move only after
            // gear 3 is picked.
            gearPanel.gameObject.transform.GetChild(5).gameObject.SetActive(true);
            gearPanel.gameObject.transform.GetChild(4).gameObject.SetActive(false);
            gearPanel.gameObject.transform.GetChild(3).gameObject.SetActive(false);
            parkingPoint = false;
            gas.GetComponent<RCC_UIController>().enabled = true;
            brake.GetComponent<RCC_UIController>().enabled = true;

        }
    }

    /// <summary>
    /// Hides the dashboard while the camera position changes; DashboardOnForCameraPositionChange
    /// shows it again.
    /// </summary>
    public void DashboardOffForCameraPositionChange()
    {
        dashboard.SetActive(false);
    }
    public void DashboardOnForCameraPositionChange()
    {
        dashboard.SetActive(true);
    }

    public void Horn()
    {
        // Calling Play again while the clip is playing starts it over from the beginning.
        pHorn.Play();
    }


}
