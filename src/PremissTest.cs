using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.SceneManagement;

public class PremissTest : MonoBehaviour, ZXADSplashListener
{
    private string[] permissions = new string[]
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
        // The ads are initialised after the permission requests, and the splash is asked for
        // when InitAd answers, whether or not it succeeded.
        AdManager.Instance.InitAd(delegate (bool success)
        {
            AdManager.Instance.LoadSplashAd(this);
        });
    }

    // Scene index 1 is loaded when the splash ends, whether or not the permissions were granted.
    public void onAdClose()
    {
        SceneManager.LoadSceneAsync(1);
    }

    public void onError(string msg)
    {
        SceneManager.LoadSceneAsync(1);
    }

    public void onLastError()
    {
        SceneManager.LoadSceneAsync(1);
    }

    public object GetPermission()
    {
        // Each missing permission is requested in turn without waiting for the previous prompt.
        permissions.ToList().ForEach(permission =>
        {
            if (!Permission.HasUserAuthorizedPermission(permission))
            {
                Debug.unityLogger.Log(" 没有权限" + permission);
                Permission.RequestUserPermission(permission);
            }
            else
            {
                Debug.unityLogger.Log("有权限" + permission);
            }
        });

        return null;
    }
}
