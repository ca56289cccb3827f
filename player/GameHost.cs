// The Unity player's part: starts the game on the engine stand-in, runs frames at 60 a second and carries
// out the typed commands (wait, tap, click, type, drag, screen, quit). No rule of the game is here.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// GameHost holds no fields of its own: each command acts through the static Engine and the scene
/// objects it holds. Start runs Engine.Reset before anything is built.
/// </summary>
public class GameHost
{
    /// <summary>Starts the game with its saved data (PlayerPrefs) in dataFolder.</summary>
    public static GameHost Start(string dataFolder)
    {
        Engine.Reset();
        // GetFullPath resolves a relative folder against the working directory at start, so the
        // game receives an absolute save path.
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        // Prefabs are registered before the scene because BuildScene loads the barrier prefab from
        // Resources while it builds.
        Engine.Build(SceneBuilder.BuildPrefabs);
        Engine.AddScene(0, SceneBuilder.BuildScene);
        Engine.Launch();
        return new GameHost();
    }

    /// <summary>Carries out one command line and returns what it prints.</summary>
    public string Run(string line)
    {
        // The line splits into at most three words, so the third word keeps the rest of the line
        // with its inner spaces. For example, "type LevelInput 12 34" gives words[2] = "12 34".
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // Seconds become frames at 60 a second, rounded. "wait 0.5" runs 30 steps and
                // "wait 0.01" gives 0.6, which rounds to 1 step. A negative value runs none.
                // InvariantCulture reads "1.5" the same in any locale, and a missing or
                // non-numeric argument makes float.Parse throw.
                int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60);
                for (int i = 0; i < frames; i++) Engine.Step();
                return "";
            case "tap":
                Engine.Tap();
                return "";
            case "click":
                // Objects activated since the last frame get their Start run first. UI_ShopView
                // adds its button listeners only in Start, so clicking before then would invoke
                // nothing.
                Engine.RunPendingStarts();
                // A Button is looked for before a Toggle. Either is matched by object name or by
                // its first child's label (see Find).
                var target = Find<Button>(arg) ?? Find<Toggle>(arg);
                // Flipping a Toggle's isOn is how its onValueChanged listeners, such as the
                // setting toggles' handlers, get reached.
                if (target?.GetComponent<Button>() is Button button) button.onClick.Invoke();
                else if (target?.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = !toggle.isOn;
                else return "no active button or toggle " + arg;
                return "";
            case "type":
                // Only an active object with an InputField counts. "type Name" with no third word
                // sets the field to "".
                if (!(Find<InputField>(arg)?.GetComponent<InputField>() is InputField field)) return "no active input field " + arg;
                field.text = words.Length > 2 ? words[2] : "";
                return "";
            case "drag":
                // UI_CarShopDrag builds its page arrays in its Start, which has to have run before
                // its drag handlers are called.
                Engine.RunPendingStarts();
                var dragged = Find<Transform>(arg);
                // A drag needs a third word, the target position. "drag ShopScroll" alone is
                // reported as if the object were missing.
                if (dragged == null || words.Length < 3) return "no active object " + arg;
                // The event data carries no positions. The move comes only from setting the
                // ScrollRect position between begin and drag, so OnDrag and OnEndDrag already see
                // the new position.
                var data = new PointerEventData();
                foreach (var h in dragged.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
                if (dragged.GetComponent<ScrollRect>() is ScrollRect scroll)
                    scroll.horizontalNormalizedPosition = float.Parse(words[2], CultureInfo.InvariantCulture);
                foreach (var h in dragged.GetComponents<IDragHandler>()) h.OnDrag(data);
                foreach (var h in dragged.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
                return "";
            case "screen":
                return Screen();
            case "quit":
                Engine.Quit();
                return "";
        }
        return "unknown command " + words[0];
    }

    /// <summary>The active object of that name that has a T, else the active one whose child label reads that name.</summary>
    static GameObject Find<T>(string name)
    {
        // Only objects active in the hierarchy that have a T qualify. The list is materialized
        // because it is searched twice.
        var active = Engine.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<T>() != null).ToList();
        // A name match wins over a label match, and a label match reads only child 0's Text. The
        // Guid overlays have their Text at child 0, so they can be clicked by the words they show.
        return active.FirstOrDefault(g => g.name == name) ?? active.FirstOrDefault(g =>
            g.transform.childCount > 0 && g.transform.GetChild(0).GetComponent<Text>()?.text == name);
    }

    /// <summary>
    /// Alpha or x scale at 0.01 or below counts as hidden. lossyScale includes parents, so
    /// ComboText, built with a zero scale, stays off the screen until it is scaled up.
    /// </summary>
    static bool Visible(Graphic g) => g.color.a > 0.01f && g.transform.lossyScale.x > 0.01f;

    /// <summary>What the player would see and hear.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        // Each active object may give several lines, one per component kind. Buttons, toggles and
        // input fields are listed whether or not they are visible.
        foreach (var go in Engine.SceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            if (go.GetComponent<Text>() is Text text && Visible(text) && text.text != "") sb.AppendLine($"Text {go.name}: {text.text}");
            if (go.GetComponent<Image>() is Image image && Visible(image)) sb.AppendLine($"Image {go.name} fill {F(image.fillAmount)}");
            if (go.GetComponent<Button>() != null) sb.AppendLine($"Button {go.name}");
            if (go.GetComponent<Toggle>() is Toggle toggle) sb.AppendLine($"Toggle {go.name} {(toggle.isOn ? "on" : "off")}");
            if (go.GetComponent<InputField>() is InputField field) sb.AppendLine($"InputField {go.name}: {field.text}");
        }
        var car = GameObject.Find("Car");
        if (car != null)
        {
            float x = car.transform.localPosition.x;
            // The lane thresholds are half of SceneBuilder.Lane (0.8). x = 0.8 reads "right" and x
            // = -0.3 reads "middle".
            string lane = x < -0.4f ? "left" : x > 0.4f ? "right" : "middle";
            // The model is the first child that is itself active with an enabled MeshRenderer. If
            // none qualifies, the car reads "hidden".
            var model = car.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf && t.GetComponent<MeshRenderer>()?.enabled == true);
            string look = model == null ? "hidden" : (TextureOf(model) ?? "plain") + " model " + model.name;
            sb.AppendLine($"Car at {car.transform.position} facing {car.transform.eulerAngles} lane {lane} colour {look}");
        }
        var roads = GameObject.Find("Roads");
        if (roads != null)
            foreach (Transform road in roads.transform)
                if (road.gameObject.activeSelf) sb.AppendLine($"Road {road.name} texture {TextureOf(road.Find("Generator/Create Mesh/Mesh")) ?? "none"}");
        var camera = UnityEngine.Camera.main;
        if (camera != null) sb.AppendLine($"Camera at {camera.transform.position} facing {camera.transform.eulerAngles}");
        var barriers = GameObject.Find("BarrierParent");
        if (barriers != null)
            foreach (Transform barrier in barriers.transform)
                sb.AppendLine($"Barrier at {barrier.position}: {string.Join(", ", barrier.Cast<Transform>().SelectMany(Looks))}");
        foreach (var stage in new[] { GameObject.Find("CarStage"), GameObject.Find("RoadStage") })
            if (stage != null)
                foreach (Transform model in stage.transform)
                    sb.AppendLine($"Model {model.name} at {model.position} scale {F(model.localScale.x)} facing {F(model.eulerAngles.y)}");
        var final = GameObject.Find("FinalStage");
        if (final != null) sb.AppendLine($"Finish at {final.transform.position}");
        var music = GameObject.Find("MusicController");
        if (music != null)
            foreach (Transform t in music.transform)
            {
                // Each child of MusicController is read as an AudioSource. The scene gives it two,
                // BGAudioSource and EffectAudioSource.
                var source = t.GetComponent<AudioSource>();
                string clip = source.clip != null ? source.clip.name : "none";
                // Only the last one-shot is named, with the source's current pitch. PlayMusicEff
                // sets that pitch before each one-shot.
                string shot = source.LastOneShot != null ? $", last one-shot {source.LastOneShot.name} pitch {F(source.pitch)}" : "";
                // The state is checked as playing first, then paused, else stopped.
                sb.AppendLine($"Audio {t.name}: clip {clip} {(source.isPlaying ? "playing" : source.IsPaused ? "paused" : "stopped")}{(source.mute ? " muted" : "")}{shot}");
            }
        return sb.ToString();
    }

    /// <summary>The visible parts of a barrier's child: its look and texture, or its own shown children.</summary>
    static System.Collections.Generic.IEnumerable<string> Looks(Transform part)
    {
        // An inactive part, or one with x scale under 0.01, adds nothing, and neither do its
        // children.
        if (!part.gameObject.activeInHierarchy || part.lossyScale.x < 0.01f) return new string[0];
        // The lane comes from the sign of local x: slots sit at ±0.8, and x = 0 counts as right.
        string lane = part.localPosition.x < 0 ? " in left lane" : " in right lane";
        // A lane slot reports its Look's texture. The RedLook and BlueLook children under that
        // Look are not visited.
        if (part.Find("Look") is Transform look) return new[] { part.name + " " + (TextureOf(look) ?? "plain") + lane };
        // A part with its own renderer, such as a Gray trigger, is named with its lane. A Marker
        // is named without one.
        if (part.GetComponent<MeshRenderer>() != null) return new[] { part.name + (part.name.StartsWith("Marker") ? "" : lane) };
        // Otherwise the part recurses into its children, so Markers yields Marker30 and Marker60
        // when they are active.
        return part.Cast<Transform>().SelectMany(Looks);
    }

    static string TextureOf(Transform t)
    {
        var renderer = t.GetComponent<MeshRenderer>();
        // The texture property is named "_texture". A missing renderer or texture gives null,
        // which callers print as "plain" or "none".
        return renderer?.material.GetTexture("_texture")?.name;
    }

    /// <summary>
    /// This formats with two decimals in any locale, so 1.2 prints "1.20".
    /// </summary>
    static string F(float f) => f.ToString("F2", CultureInfo.InvariantCulture);
}
