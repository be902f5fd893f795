using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.SceneManagement;

public class PremissTest : MonoBehaviour
{
    private string[] strs = new string[]
    {
        "android.permission.READ_PHONE_STATE",
        Permission.ExternalStorageWrite,
        Permission.ExternalStorageRead,
    };
    GameObject dialog = null;
    void Start()
    {
        StartCoroutine(StartApp());
    }

    IEnumerator StartApp()
    {
        // GetPermission returns null, so this yield waits only one frame and does not wait for the
        // user to answer the permission prompts.
        yield return GetPermission();
        // Scene index 1 is loaded whether or not the permissions were granted.
        SceneManager.LoadSceneAsync(1);
    }

    public object GetPermission()
    {
        // Each missing permission is requested in turn without waiting for the previous prompt.
        strs.ToList().ForEach(s =>
        {
            if (!Permission.HasUserAuthorizedPermission(s))
            {
                Debug.unityLogger.Log(" 没有权限" + s);
                Permission.RequestUserPermission(s);
            }
            else
            {
                Debug.unityLogger.Log("有权限" + s);
            }
        });

        return null;
    }
}
