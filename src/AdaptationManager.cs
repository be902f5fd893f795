using System;
using UnityEngine;

/// <summary>
/// Screen adaptation: the design size and the screen's ratios (height over width); raises
/// onScreenResize on the first frame and whenever the screen size changes.
/// </summary>
public class AdaptationManager : MonoBehaviour
{
    private static AdaptationManager instance;

    public static AdaptationManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AdaptationManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdaptationManager>();
            }
            return instance;
        }
    }

    public int defaultWidth = 720;
    public int defaultHeight = 1280;
    public bool wideMode = false;
    public event Action onScreenResize;

    private int lastWidth;
    private int lastHeight;

    public float defaultRatio
    {
        get { return defaultHeight / (float)defaultWidth; }
    }

    public float actualRatio
    {
        get { return Screen.height / (float)Screen.width; }
    }

    private void Update()
    {
        if (Screen.width != lastWidth || Screen.height != lastHeight)
        {
            lastWidth = Screen.width;
            lastHeight = Screen.height;
            if (onScreenResize != null)
            {
                onScreenResize();
            }
        }
    }
}
