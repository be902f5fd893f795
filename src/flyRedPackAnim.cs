/*
 * Animates a red packet each time its object is enabled. It is placed at the world origin, pops in
 * scale, then flies to the target icon's position with DOTween. Flags set from outside choose
 * whether a second object appears after the pop, and whether arrival pulses the target and hides
 * the parent.
 */
using UnityEngine;
using DG.Tweening;

public class flyRedPackAnim : MonoBehaviour
{
    // 目标Icon
    public GameObject targetObj;
    public GameObject parentObj;
    public GameObject SecentObj;
    private Vector3 targetV;
   
    /// <summary>
    /// When true, AnimEnd pulses the target and hides parentObj after the flight.
    /// </summary>
    public bool IsEnd = false;
   

    /// <summary>
    /// When true, SecentObj is activated once the grow-and-shrink ends, before the flight starts.
    /// </summary>
    public bool IsShowSecendAnim = false;
    public bool IsSecendAnimEnd = false;
    public bool IsPlayAudio = false;

    void OnEnable()
    {
        // 设置位置
		this.transform.position  = new Vector3(0,0 , 0);

		this.transform.localScale =  new Vector3(1.0F,1.0F, 1.0F);

		          
        // targetV keeps its last value if targetObj is null; on the first run that is the origin,
        // so the packet stays in place.
        if (targetObj != null)
        {
            targetV = targetObj.transform.position;
           
        }

		// Timeline: scale to 1.5 over 0.2s, back to 1 over 0.2s, then a 0.7s move, 1.1s in all.
		var s = DOTween.Sequence();
		//用一个Sequence序列来进行坐标（或其他参数）的改变

		s.Append(transform.DOScale(1.5f,0.2f).SetEase(Ease.Linear));

		s.Append(transform.DOScale(1.0f,0.2f).SetEase(Ease.Linear).OnComplete(FirstAnimListEnd));
		//在第一个坐标改变完成后，用OnComplete方法进行第二段坐标改变

		s.Append(transform.DOMove(targetV,0.7f,false).SetEase(Ease.Linear).OnComplete(AnimEnd));//第三段坐标改变
    }


    void AnimEnd()
    {
        //红包迁移到 更多下面的Icon
        this.transform.gameObject.SetActive(false);
        if (IsEnd == true)
        {
            // This sequence tweens targetObj, so it keeps running after this object is deactivated
            // above.
            var s = DOTween.Sequence();
            //用一个Sequence序列来进行坐标（或其他参数）的改变

            if (targetObj != null)
            {
                s.Append(targetObj.transform.DOScale(1.3f, 0.2f).SetEase(Ease.Linear));

                s.Append(targetObj.transform.DOScale(1.0f, 0.2f).SetEase(Ease.Linear));
            }
            
            if (parentObj != null)
            {
                parentObj.SetActive(false);
            }
        }
    }

    void FirstAnimListEnd()
    {
        if (IsShowSecendAnim == true)
        {

            if (SecentObj != null)
            {
                SecentObj.SetActive(true);
                
            }
        }
    }
}
