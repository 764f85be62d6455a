using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level clock: its fill starts at 1 and drops as scaled time runs, so a pause stops it; when it
/// empties, time is over.
/// </summary>
public class Timer2 : MonoBehaviour
{
    public static Timer2 Instance;
    public Image clock;
    // Seconds the level gives before time is over.
    public float levelTime = 100;

    void Start()
    {
        Instance = this;
        clock.fillAmount = 1;
    }

    void Update()
    {
        if (clock.fillAmount <= 0)
            return;
        clock.fillAmount -= Time.deltaTime / levelTime;
        if (clock.fillAmount <= 0)
            GameOverAndCompleteHandler.Instance.TimeOverFunc();
    }
}
