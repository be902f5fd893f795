/*
 * Sets this object's orthographic camera size from the configured width and the manager's ratios,
 * once in Awake and again on every AdaptationManager resize event, and keeps the last value for
 * getCameraSize.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AdaptationCamera2D : AdaptationBase
{
    private Camera camera;
    public float width = 10;
    public float height = 10;
    private float cameraSize;

    protected override void Awake()
    {
        base.Awake();
        camera = GetComponent<Camera>();
        // Runs after GetComponent because the calculation writes to camera, and gives the camera a
        // size before any resize event arrives.
        OnScreenResize();
    }

    /// <summary>
    /// CameraSize 的值
    /// </summary>
    public float getCameraSize
    {
        get
        {
            return cameraSize;
        }
    }

    protected override void OnScreenResize()
    {
        Debug.Log("OnScreenResize");
        if (!AdaptationManager.Instance.wideMode)
        {
            if (AdaptationManager.Instance.actualRatio < AdaptationManager.Instance.defaultRatio)
            {
                // Screen narrower than the default ratio: width 10 and actualRatio 1.5 give 10 /
                // 1.5 / 2 ≈ 3.33.
                camera.orthographicSize = width / AdaptationManager.Instance.actualRatio / 2;
                cameraSize = camera.orthographicSize;
            }
            else
            {
                // The actualRatio terms cancel, so this is width / defaultRatio / 2; with width 10
                // and defaultRatio 2 it is 2.5 for any larger ratio.
                camera.orthographicSize = (width * (AdaptationManager.Instance.actualRatio / AdaptationManager.Instance.defaultRatio) / AdaptationManager.Instance.actualRatio) / 2;
                cameraSize = camera.orthographicSize;
            }
        }
        else
        {
            // Wide mode takes height over width straight from Screen; 1080×2400 gives about 2.22,
            // and with defaultRatio 2 and width 10 the size is 10 × 1.11 / 2 ≈ 5.56.
            float ratio = Screen.height / (Screen.width * 1.0f);
            if (ratio < AdaptationManager.Instance.defaultRatio)
            {
                camera.orthographicSize = width  / 2;
                cameraSize = camera.orthographicSize;
            }
            else
            {
                camera.orthographicSize = (width * (ratio / AdaptationManager.Instance.defaultRatio) ) / 2;
                cameraSize = camera.orthographicSize;
            }
        }
    }
}
