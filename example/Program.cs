// The host's part: builds the scene as Unity would load it, then plays the commands read from stdin (see README.md).
using System;
using System.Linq;
using UnityEngine;

// Build resets the engine's static lists and the level, so the first print shows a freshly built
// scene.
var gm = Scene.Build();
Console.WriteLine(Scene.Show(gm));
for (string line; (line = Console.ReadLine()) != null;)
{
    // Repeated spaces are dropped, and blank lines are skipped without printing.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // Click coordinates are screen pixels. Too few words or a non-number throws and ends the
    // program.
    if (words[0] == "click") Scene.Click(float.Parse(words[1]), float.Parse(words[2]));
    else if (words[0] == "wait") Engine.Run(float.Parse(words[1]));
    else
    {
        // Other words name a public parameterless GameManager method, such as OnPause. An unknown
        // name gives null from GetMethod and is skipped, but a frame still runs.
        typeof(GameManager).GetMethod(words[0])?.Invoke(gm, null);
        Engine.Frame(0.02f);
    }
    // Show also empties the Debug log, so each command's log lines print once.
    Console.WriteLine("> " + line + "\n" + Scene.Show(gm));
}

public static class Scene
{
    public static GameObject[] clothes;

    // One GameObject per field of GameManager, wired as the inspector would.
    public static GameManager Build()
    {
        Engine.Reset();
        LevelCountHolder.level = 1;
        new GameObject("Main Camera").AddComponent<Camera>();
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        // Each public field of a UnityEngine.Object type gets a GameObject named after the field,
        // or a fresh component of the field's type on one, whose Awake runs on adding.
        foreach (var field in typeof(GameManager).GetFields().Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
        {
            var obj = new GameObject(field.Name);
            field.SetValue(gm, field.FieldType == typeof(GameObject) ? obj : obj.AddComponent(field.FieldType));
        }
        clothes = new[] { gm.headdress, gm.chain, gm.shoes, gm.jacket, gm.blouse, gm.trousers, gm.top, gm.shorts };
        foreach (var garment in clothes) garment.AddComponent<Animator>();

        // The target's rings, bullseye first, and the girl above them, all on the wheel.
        var radius = 0.5f;
        // Radii grow by 0.5, giving aim1 to aim4 radii of 0.5, 1, 1.5 and 2 units; GirlAim's 2.5
        // is replaced by 1 just below.
        foreach (var aim in new[] { gm.aim1, gm.aim2, gm.aim3, gm.aim4, gm.GirlAim })
        {
            aim.tag = "Aim";
            aim.transform.parent = gm.wheel.transform;
            aim.AddComponent<CircleCollider2D>().radius = radius;
            radius += 0.5f;
        }
        gm.GirlAim.GetComponent<CircleCollider2D>().radius = 1;
        // With orthographicSize 5 over 600 pixels, a unit is 60 pixels, so the girl's centre is at
        // screen (400, 480).
        gm.GirlAim.transform.localPosition = new Vector3(0, 3, 0);
        gm.knifeAndBloodHolder.transform.parent = gm.wheel.transform;

        gm.flyingKnife.AddComponent<CircleCollider2D>().radius = 0.1f;
        gm.flyingKnife.AddComponent<HitDetection>();
        gm.flyingKnife.SetActive(false);
        gm.bloodFontain.SetActive(false);
        gm.endPanel.SetActive(false);
        gm.pausePanel.SetActive(false);
        gm.healthFillAmount = new[] { 1, 0.8f, 0.6f, 0.4f, 0.2f, 0 };

        foreach (var clip in typeof(SoundsManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) clip.SetValue(gm.SoundManager, new AudioClip { name = clip.Name });
        gm.SoundManager.gameObject.AddComponent<AudioSource>();
        // The id is set after Awake but before Start, which the frame below runs, so the first ad
        // request uses it.
        new GameObject("AdsManager").AddComponent<AdsManager>().interstitialId = "interstitial-test";
        Engine.Frame(0.02f);
        return gm;
    }

    public static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        // Frame resets this to -1 at its end, so the click is seen in exactly one frame.
        Input.mouseButtonDown = 0;
        Engine.Frame(0.02f);
    }

    public static string Show(GameManager gm)
    {
        var text = $"level {LevelCountHolder.level} | score {gm.scoreText.text} | knives {gm.knifeAmounText.text} | health {gm.healthBar.fillAmount} | wheel {gm.wheel.transform.localRotation.eulerAngles.z:0}°\non: "
            + On(new[] { gm.faceCool, gm.faceScary, gm.faceHappy, gm.faceSad, gm.gamePanel, gm.pausePanel, gm.endPanel }.Concat(clothes).ToArray())
            + " | Streptise: " + string.Join(" ", clothes.Where(c => c.GetComponent<Animator>().GetBool("Streptise")).Select(c => c.name));
        if (gm.endPanel.activeSelf)
            text += $"\n{gm.winText.text} {(gm.finalScoreCount.gameObject.activeSelf ? gm.finalScoreCount.text : "")} | buttons: {On(gm.nextButton.gameObject, gm.restartButton.gameObject, gm.menuButton.gameObject)}";
        foreach (var line in Debug.printed) text += "\n  " + line;
        Debug.printed.Clear();
        return text;
    }

    static string On(params GameObject[] objects) => string.Join(" ", objects.Where(o => o.activeSelf).Select(o => o.name));
}
