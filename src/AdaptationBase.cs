/*
 * Base for screen-adaptation components: Awake subscribes the subclass's OnScreenResize to
 * AdaptationManager.Instance.onScreenResize and OnDestroy removes it, so overrides of either must
 * call base.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 屏幕适配控制基类
/// </summary>
public abstract class AdaptationBase : MonoBehaviour
{
    /// <summary>
    /// 屏幕自适应，重算
    /// </summary>
    protected abstract void OnScreenResize();

    protected virtual void Awake()
    {
        AdaptationManager.Instance.onScreenResize += OnScreenResize;
    }

    protected virtual void OnDestroy()
    {
        AdaptationManager.Instance.onScreenResize -= OnScreenResize;
    }
}
