using UnityEngine;

public class LevelComplete : MonoBehaviour
{
    public static LevelComplete Instance;
    int unlockedLevel, level;
    // Use this for initialization
    void Start()
    {
        Instance = this;
        // Defaults to 1, so level 1 counts as unlocked before any progress is saved.
        unlockedLevel = PlayerPrefs.GetInt("BussLevelCompleted", 1);
        level = PlayerPrefs.GetInt("Level");

    }

    void OnTriggerStay(Collider col)
    {
        // The level is complete once the bus stands in the finish trigger in parking.
        if (GameOverAndCompleteHandler.Instance.parkingPoint)
        {
            GameOverAndCompleteHandler.Instance.LevelCompleteFunc();
            LevelCompleteFunc();
        }
    }

    public void LevelCompleteFunc()
    {
        // Progress advances only when the finished level is the highest unlocked one, so replaying
        // an earlier level unlocks nothing.
        if (level == unlockedLevel)
            PlayerPrefs.SetInt("BussLevelCompleted", level += 1);
        
    }
}
