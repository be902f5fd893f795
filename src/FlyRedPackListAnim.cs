/*
 * Each time the object is enabled, activates the redPackList items one by one, 0.1 s apart, so n
 * items finish after n × 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyRedPackListAnim : MonoBehaviour
{
    public GameObject [] redPackList;
    private void OnEnable()
    {
        StartCoroutine(ShowRedPackListAnim());
    }

    private IEnumerator ShowRedPackListAnim()
    {
        for(int i = 0;i < redPackList.Length;i++)
        {
            yield return new WaitForSeconds(0.1f);
            redPackList[i].SetActive(true);
        }
    }
}
