using UnityEngine;
using UnityEngine.UI;

public class LevelIconController : MonoBehaviour
{
    public static bool once;
    public static bool OnlyOnce = true;
    public int level;
    int unlockedLevel, m;
    // Use this for initialization
    void Start()
    {
        once = false;
        // unlockedLevel is read only while OnlyOnce is true; if it is false, it stays 0 and every
        // button with level 1 or more is disabled.
        if (OnlyOnce)
            unlockedLevel = PlayerPrefs.GetInt("BussLevelCompleted", 1);

    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so a button's enabled state follows unlockedLevel for as long as the
        // icon exists.
        if (level <= unlockedLevel)
        {
            GetComponent<Button>().enabled = true;
            if (transform.childCount > 0)
            {
                // Assumes at least eight children whenever any exist; index 7 is the object hidden
                // on unlocked levels.
                transform.GetChild(7).gameObject.SetActive(false);
            }
            // The returned value is not used, so this line changes nothing.
            PlayerPrefs.GetInt("CurrentLevel", unlockedLevel + 1);
        }
        else GetComponent<Button>().enabled = false;
    }
}
