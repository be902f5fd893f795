/*
 * Configures the CanvasScaler to scale against the manager's default resolution and, on each
 * resize event outside wide mode, matches height when the screen's ratio exceeds the default and
 * width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class AdaptationCanvas : AdaptationBase
{
    private CanvasScaler canvasScaler;

    protected override void Awake()
    {
        base.Awake();
        // Awake does not call OnScreenResize, so matchWidthOrHeight stays at the 0 set in Init
        // until the first resize event.
        Init();
    }

    private void Init()
    {
        canvasScaler = GetComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canvasScaler.referenceResolution = new Vector2(AdaptationManager.Instance.defaultWidth, AdaptationManager.Instance.defaultHeight);
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        canvasScaler.matchWidthOrHeight = 0;
    }

    protected override void OnScreenResize()
    {
        if (AdaptationManager.Instance.wideMode)
        {
        }
        else
        {
            // In CanvasScaler, 1 means match height and 0 means match width; in wide mode the
            // current value is left as it is.
            if (AdaptationManager.Instance.actualRatio > AdaptationManager.Instance.defaultRatio)
            {
                canvasScaler.matchWidthOrHeight = 1;
            }
            else
            {
                canvasScaler.matchWidthOrHeight = 0;
            }
        }
    }
}
