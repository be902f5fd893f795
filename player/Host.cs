// The host's typed commands: show, tap, wait, resize, pause, resume, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float FrameSeconds = 1 / 30f;

    /// <summary>Starts the engine on the named first scene: 0, 1 or Entry.</summary>
    public static void Start(string firstScene)
    {
        EngineHost.Reset();
        Scenes.Register();
        int index = int.TryParse(firstScene, out int n) ? n : EngineHost.SceneIndex(firstScene);
        EngineHost.LoadScene(index);
    }

    /// <summary>Carries out one typed command; false when the player should end.</summary>
    public static bool Command(string line, Action<float> wait)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "show": foreach (var shown in Show()) EngineHost.Device(shown); break;
            case "tap": Tap(argument); break;
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): wait(seconds); break;
            case "resize" when argument.Split(' ', StringSplitOptions.RemoveEmptyEntries) is var size && size.Length == 2
                && int.TryParse(size[0], out int width) && int.TryParse(size[1], out int height):
                Screen.width = width;
                Screen.height = height;
                break;
            case "pause": EngineHost.SendToAll("OnApplicationPause", true); break;
            case "resume": EngineHost.SendToAll("OnApplicationPause", false); break;
            case "quit": EngineHost.SendToAll("OnApplicationQuit"); return false;
            default: EngineHost.Device("commands: show, tap PATH-OR-LABEL, wait SECONDS, resize W H, pause, resume, quit"); break;
        }
        return true;
    }

    /// <summary>Presses the Button on the active object at that path or name, or the GUI button with that label.</summary>
    public static void Tap(string target)
    {
        var go = GameObject.Find(target);
        var button = go?.GetComponent<Button>();
        if (button != null) button.onClick.Invoke();
        else if (GUI.Labels.Contains(target)) GUI.Tap(target);
        else EngineHost.Device("nothing to tap at " + target);
    }

    /// <summary>Each active object with its text, sprite, texture or fill, and the GUI buttons.</summary>
    public static List<string> Show()
    {
        var lines = new List<string>();
        void Walk(GameObject go, string path)
        {
            if (!go.activeInHierarchy) return;
            path = path == null ? go.name : path + "/" + go.name;
            var parts = new List<string>();
            if (go.GetComponent<Text>() is Text text) parts.Add("text \"" + text.text + "\"" + (text.color.ToString() == "#ffffffff" ? "" : " color " + text.color));
            if (go.GetComponent<Image>() is Image image)
                parts.Add("sprite " + (image.sprite == null ? "none" : image.sprite.name) + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString(CultureInfo.InvariantCulture) : ""));
            if (go.GetComponent<RawImage>() is RawImage raw) parts.Add("texture " + (raw.texture == null ? "none" : raw.texture.ToString()));
            if (go.transform.eulerAngles.z % 360 != 0) parts.Add("rotation " + ((go.transform.eulerAngles.z % 360 + 360) % 360).ToString("0", CultureInfo.InvariantCulture));
            if (go.GetComponent<Camera>() is Camera camera) parts.Add("orthographicSize " + camera.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture));
            if (go.GetComponent<CanvasScaler>() is CanvasScaler scaler) parts.Add("matchWidthOrHeight " + scaler.matchWidthOrHeight.ToString(CultureInfo.InvariantCulture));
            if (go.GetComponent<Button>() != null) parts.Add("[button]");
            lines.Add(path + (parts.Count > 0 ? "  " + string.Join("  ", parts) : ""));
            foreach (Transform child in go.transform) Walk(child.gameObject, path);
        }
        foreach (var root in EngineHost.Roots) Walk(root, null);
        lines.AddRange(GUI.Labels.Select(label => "GUI button \"" + label + "\""));
        return lines;
    }
}
