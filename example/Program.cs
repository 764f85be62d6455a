// The start: does the engine's part for the game's scripts. It builds a scene's objects, calls Start on
// each load and Update on each frame, and turns typed lines into button presses, frames and triggers.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every public GameObject field of GameOverAndCompleteHandler, found by reflection; Build
    /// fills each with an object named after the field, and Show lists them in this same order.
    /// </summary>
    static readonly FieldInfo[] Objects = typeof(GameOverAndCompleteHandler).GetFields().Where(f => f.FieldType == typeof(GameObject)).ToArray();
    /// <summary>
    /// A bare object with a Collider, handed by "park" to the finish's OnTriggerStay as the other
    /// collider.
    /// </summary>
    static readonly Collider bus = new GameObject("bus").AddComponent<Collider>();
    static List<GameObject> scene = new();
    static GameObject hud, finish;

    /// <summary>
    /// Every LoadScene rebuilds the scene through Build before it returns, because the stub raises
    /// sceneLoaded at once.
    /// </summary>
    static Program() => SceneManager.sceneLoaded += loaded => Build(loaded.name);

    public static void Main()
    {
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Run(line));
    }

    // load NAME, set KEY VALUE, wait SECONDS, park, or a handler method with an optional number.
    public static string Run(string line)
    {
        var words = line.Split(' ');
        switch (words[0])
        {
            case "load": SceneManager.LoadScene(words[1]); break;
            case "set":
                // Whole numbers are saved as int, other text as string: "set Level 4" saves 4,
                // "set Controls Arrows" saves the text.
                if (int.TryParse(words[2], out var number)) PlayerPrefs.SetInt(words[1], number);
                else PlayerPrefs.SetString(words[1], words[2]);
                break;
            // Fifty frames a second: "wait 2" runs Math.Round(100) = 100 frames, while "wait 0.01"
            // rounds 0.5 to 0 frames.
            case "wait": for (var i = 0; i < Math.Round(double.Parse(words[1]) * 50); i++) Frame(); break;
            case "park": finish?.SendMessage("OnTriggerStay", bus); break;
            // Any other word is a method called on the hud's scripts, with the number boxed as an
            // int or no argument at all; without a hud, as in the main menu, nothing runs.
            default: hud?.SendMessage(words[0], words.Length > 1 ? int.Parse(words[1]) : null); break;
        }
        return Show();
    }

    static GameObject Make(string name, int children = 0)
    {
        // Only objects made here join scene and so get Start and Update; their children, such as
        // "gearPanel3", do not.
        var made = new GameObject(name);
        scene.Add(made);
        for (var i = 0; i < children; i++)
            new GameObject(name + i).transform.SetParent(made.transform);
        return made;
    }

    static void Build(string name)
    {
        // A new list, so objects of the previous scene get no more Update calls.
        scene = new();
        hud = finish = null;
        if (name == "MainMenu")
            for (var level = 1; level <= 5; level++)
            {
                var icon = Make("level" + level, 8);
                icon.AddComponent<Button>();
                icon.AddComponent<LevelIconController>().level = level;
            }
        else
        {
            hud = Make("hud");
            var h = hud.AddComponent<GameOverAndCompleteHandler>();
            foreach (var field in Objects)
                field.SetValue(h, Make(field.Name, field.Name == "gearPanel" ? 6 : field.Name.EndsWith("Arrow") ? 1 : 0));
            // The bus starts in drive: only the D highlight of the gear panel is shown.
            h.gearPanel.transform.GetChild(3).gameObject.SetActive(false);
            h.gearPanel.transform.GetChild(4).gameObject.SetActive(false);
            h.levelManagerAudioSource.AddComponent<AudioSource>();
            h.horn.AddComponent<AudioSource>();
            h.gas.AddComponent<RCC_UIController>();
            h.brake.AddComponent<RCC_UIController>();
            h.timerBar.AddComponent<Timer2>().clock = h.timerBar.AddComponent<Image>();
            foreach (var hidden in new[] { h.levelComplete, h.gameOver, h.pausePanel, h.TimeOver, h.pickPassenger_Indicator, h.dropPassenger_Indicator, h.pick_Image })
                hidden.SetActive(false);
            finish = Make("finish");
            finish.AddComponent<LevelComplete>();
        }
        // Start runs in creation order: the hud, then the field objects in Objects order, then the
        // finish.
        foreach (var made in scene)
            made.SendMessage("Start");
        Frame();
    }

    static void Frame()
    {
        // Copied so that objects made during a frame don't break the loop; inactive objects get no
        // Update.
        foreach (var made in scene.ToArray())
            if (made.activeSelf)
                made.SendMessage("Update");
    }

    static string On(bool on) => on ? "on" : "off";

    // What a player would see, then the saved values.
    public static string Show()
    {
        var seen = $"scene {SceneManager.GetActiveScene().name}, time scale {Time.timeScale}";
        // Only the main menu has no hud; an icon counts as unlocked while its Button is enabled.
        if (hud == null)
            seen += ", unlocked:" + string.Concat(scene.Where(icon => icon.GetComponent<Button>().enabled).Select(icon => " " + icon.GetComponent<LevelIconController>().level));
        else
        {
            var h = hud.GetComponent<GameOverAndCompleteHandler>();
            seen += $", clock {h.timerBar.GetComponent<Image>().fillAmount:0.000}\nshown:"
                + string.Concat(Objects.Select(field => (GameObject)field.GetValue(h)).Where(o => o.activeSelf).Select(o => " " + o.name))
                + "\ngear " + string.Concat(new[] { 3, 4, 5 }.Where(i => h.gearPanel.transform.GetChild(i).gameObject.activeSelf).Select(i => "PND"[i - 3]))
                + $", gas {On(h.gas.GetComponent<RCC_UIController>().enabled)}, brake {On(h.brake.GetComponent<RCC_UIController>().enabled)}"
                + $", level audio {On(h.levelManagerAudioSource.GetComponent<AudioSource>().enabled)}"
                + (h.horn.GetComponent<AudioSource>().isPlaying ? ", horn played" : "");
        }
        var level = PlayerPrefs.GetInt("Level");
        return seen + $"\nsaved: Level {level}, Controls {PlayerPrefs.GetString("Controls")}, BussLevelCompleted {PlayerPrefs.GetInt("BussLevelCompleted")}, LevelKey{level} {PlayerPrefs.GetInt("LevelKey" + level)}";
    }
}
