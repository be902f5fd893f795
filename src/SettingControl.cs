/*
 * Shows the user's avatar, nickname and id on the settings page, and opens two fixed web pages
 * through CallLocalFunUtil with a click sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SettingControl : MonoBehaviour
{
    public RawImage settingAvatar; // 用户头像
    public Text settingNickname; // 用户昵称
    public Text settingNumber; // 用户UID

    public void setUserData(string avatar, string nickname, string uid)
    {
        // A null avatar skips the download and leaves the current texture; nickname and uid are
        // labelled either way.
        if (avatar != null)
        {
            StartCoroutine(setUrlImage(settingAvatar, avatar));
        }

        settingNickname.text = "昵称：" + nickname;
        settingNumber.text = "编号：" + uid;
    }

    /// <summary>
    /// Downloads a texture and assigns it only on success; a network or HTTP error is logged and
    /// the image keeps its texture, and the request is disposed in both cases.
    /// </summary>
    IEnumerator setUrlImage(RawImage image, string url)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            image.texture = DownloadHandlerTexture.GetContent(www);
        }
        www.Dispose();
    }

    public void clickUser()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        CallLocalFunUtil.Instance.OpenWebPage(
            "https://legal.example/user.html",
            "用户协议");
    }

    public void clickPrivate()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        CallLocalFunUtil.Instance.OpenWebPage(
            "https://legal.example/privacy.html",
            "用户协议");
    }
}
