/*
 * Drives one picture-puzzle round: initPicturePuzzleData picks the background, undoes the tile
 * turns left by the previous round and starts ItemLoadAnim, which downloads each tile's texture,
 * turns it by its direction and pops it in before enabling taps. Each accepted tap advances that
 * tile's direction and runs ItemAnim, a 90-degree turn; afterwards either the tap counter reaches
 * redNeed and a red packet dialog opens, or isComplete checks whether every direction is 0 and, if
 * so, PassLevelAnim pulses the tiles and getPassLevelReward asks the server for the reward.
 * isClickItem is the shared tap gate, and the uuid from the pass reply is what receivePassLevel
 * claims with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Grid : MonoBehaviour
{
    public Sprite[] picturePuzzleBgArray; // 图片拼图背景图片数组

    public Image picturePuzzleBg; // 图片拼图背景

    public Image guideLayout; // 图片拼图引导遮罩

    public Image guideHand; // 图片拼图引导手

    public RawImage[] gridArray; // 图片拼图子格子数组
    /// <summary>
    /// Data of the current round; at the start of initPicturePuzzleData it still holds the previous
    /// round, which is how the old tile turns get undone.
    /// </summary>
    private HomeData.Game mPicturePuzzleData; // 图片拼图数据

    private string uuid;

    private Coroutine itemAnimCoroutine; // 点击小块旋转动画协程
    private Coroutine passLevelCoroutine; // 过关动画协程
    public int passAge = 0; //是否第一关卡
    public bool isNewUser; // 是否是新用户

    private Coroutine loadCoroutine; // 图片拼图下载协程

    public RawImage passLevelImage; // 过关大图图片

    private Coroutine urlImageCoroutine;
    /// <summary>
    /// Shared tap gate: each animation clears it, and ItemLoadAnim, ItemAnim and the pass-reward
    /// replies set it back; itemClick ignores taps while it is false.
    /// </summary>
    private bool isClickItem = false; // 是否可以点击

    /// <summary>
    /// Taken from redNeed: the number of finished tile turns that opens the red packet dialog.
    /// </summary>
    private int pinpinCount; // 拼图完整度 个数
    private int currPinpinCount = 0; // 当前拼图完整度 个数

    public void initPicturePuzzleData(HomeData picturePuzzleData)
    {
        // type is 1-based, so type 1 picks the first background.
        picturePuzzleBg.sprite = picturePuzzleBgArray[picturePuzzleData.game.type - 1];
        //赋值随机摆放方向
        if (mPicturePuzzleData != null)
        {
            // ItemLoadAnim and ItemAnim turn a tile by -90 degrees per direction step, so adding
            // direction × 90 brings each shown tile of the previous round back to a whole number
            // of turns; for example a tile at direction 3 sits at -270 and +270 returns it. Tiles
            // with an empty URL were never turned and are skipped.
            for (int i = 0; i < mPicturePuzzleData.subPictures.Count; i++)
            {
                if (i < gridArray.Length)
                {
                    if (!mPicturePuzzleData.subPictures[i].imageUrl.Equals(""))
                    {
                        gridArray[i].gameObject.GetComponent<RectTransform>().Rotate(0f, 0f,
                            mPicturePuzzleData.subPictures[i].direction * 90);
                    }
                }
            }
        }

        // ItemLoadAnim reads the new game passed here, not mPicturePuzzleData, which is only
        // replaced at the end of this method.
        loadCoroutine = StartCoroutine(ItemLoadAnim(picturePuzzleData.game, 10f));
        urlImageCoroutine = StartCoroutine(setUrlImage(passLevelImage, picturePuzzleData.game.mainImageUrl));
        isNewUser = picturePuzzleData.newUser;
        passAge = picturePuzzleData.game.passage;
        pinpinCount = picturePuzzleData.redNeed;
        if (isNewUser)
        {
            guideLayout.gameObject.SetActive(true);
            guideHand.gameObject.SetActive(true);
            GameObject.Find("music").GetComponent<MusicControl>().playGuideAudio();
        }

        isClickItem = false; // ItemLoadAnim allows taps once every tile is in place
        mPicturePuzzleData = picturePuzzleData.game;
    }

    public void itemClick(int position)
    {
        if (isClickItem)
        {
            // Direction cycles 0, 1, 2, 3, 0 with one step per tap, matching the -90-degree turn
            // ItemAnim applies.
            if (position < mPicturePuzzleData.subPictures.Count)
            {
                if (mPicturePuzzleData.subPictures[position].direction < 3)
                {
                    mPicturePuzzleData.subPictures[position].direction =
                        mPicturePuzzleData.subPictures[position].direction + 1;
                }
                else
                {
                    mPicturePuzzleData.subPictures[position].direction = 0;
                }

                itemAnimCoroutine = StartCoroutine(ItemAnim(gridArray[position], 120));
                GameObject.Find("music").GetComponent<MusicControl>().playPicturePuzzleItemAudio();
            }

            // The first accepted tap of a new user hides the guide and reports the guide as done.
            if (isNewUser)
            {
                changeNewUserStatus();
                guideLayout.gameObject.SetActive(false);
                guideHand.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator ItemLoadAnim(HomeData.Game picturePuzzleData, float fps)
    {
        isClickItem = false;
        for (int i = 0; i < picturePuzzleData.subPictures.Count; i++)
        {
            if (i < gridArray.Length)
            {
                // Tiles without an image URL are hidden and cost no delay; only shown tiles wait 1
                // / fps seconds, so fps 10 spaces them 0.1 s apart.
                if (picturePuzzleData.subPictures[i].imageUrl.Equals(""))
                {
                    gridArray[i].gameObject.SetActive(false);
                }
                else
                {
                    urlImageCoroutine =
                        StartCoroutine(setUrlImage(gridArray[i], picturePuzzleData.subPictures[i].imageUrl));
                    gridArray[i].gameObject.GetComponent<RectTransform>().Rotate(0f, 0f,
                        -picturePuzzleData.subPictures[i].direction * 90);
                    gridArray[i].gameObject.SetActive(true);
                    // A zero-duration DOScale snaps the tile to 1.2 so the next tween can shrink
                    // it back to 1 over 0.8 s.
                    gridArray[i].gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0f);
                    var tweener = gridArray[i].gameObject.GetComponent<RectTransform>()
                        .DOScale(new Vector3(1f, 1f, 1f), 0.8f);
                    tweener.SetEase(Ease.Linear);
                    yield return new WaitForSeconds(1 / fps);
                }
            }
        }

        StopCoroutine(loadCoroutine);
        isClickItem = true;
    }

    IEnumerator ItemAnim(RawImage image, float fps)
    {
        isClickItem = false;
        CallLocalFunUtil.Instance.vibrator();
        // 18 steps of -5 degrees make exactly one -90-degree direction step; with fps 120 each
        // step waits about 8 ms.
        for (int i = 1; i <= 18; i++)
        {
            image.GetComponent<RectTransform>().Rotate(0, 0, -5);
            yield return new WaitForSeconds(1 / fps);
        }

        StopCoroutine(itemAnimCoroutine);
        isClickItem = true;
        // Counts every finished turn across rounds and is reset only when it reaches pinpinCount;
        // with redNeed 5 the fifth turn shows dialog 7 instead of checking completion, and the
        // count starts again at 0.
        currPinpinCount = currPinpinCount + 1;
        if (currPinpinCount >= pinpinCount)
        {
            currPinpinCount = 0;
            GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(7, 1, true, false);
        }
        else
        {
            isPassLevel();
        }
    }

    public void isPassLevel()
    {
        if (isComplete())
        {
            passLevelCoroutine = StartCoroutine(PassLevelAnim());
            EventUtils.OnEvent("newUser_level", "过关：" + mPicturePuzzleData.passage);
        }
    }

    bool isComplete()
    {
        // Complete means every subpicture, hidden ones included, is at direction 0; an empty list
        // counts as complete.
        for (int i = 0; i < mPicturePuzzleData.subPictures.Count; i++)
        {
            if (mPicturePuzzleData.subPictures[i].direction != 0)
            {
                return false;
            }
        }

        return true;
    }

    // 成功拼图后的动画
    IEnumerator PassLevelAnim()
    {
        print("过关动画");
        isClickItem = false;
        // Only visible tiles pulse: each grows to 1.2 and, in OnComplete, shrinks back over 0.2 s,
        // starting 0.2 s after the previous tile.
        for (int i = 0; i < gridArray.Length; i++)
        {
            if (gridArray[i].gameObject.active)
            {
                // A per-iteration copy, because the lambda runs later, when the loop variable has
                // already moved on.
                int index = i;
                var tweener = gridArray[i].gameObject.GetComponent<RectTransform>()
                    .DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f);
                tweener.SetEase(Ease.Linear);
                tweener.OnComplete(() =>
                {
                    var tween1 = gridArray[index].gameObject.GetComponent<RectTransform>()
                        .DOScale(new Vector3(1f, 1f, 1f), 0.2f);
                    tween1.SetEase(Ease.Linear);
                });
                yield return new WaitForSeconds(0.2f);
            }
        }

        yield return new WaitForSeconds(1);

        // isClickItem stays false here; the reply to the reward request, success or failure, turns
        // taps back on.
        getPassLevelReward();

        StopCoroutine(passLevelCoroutine);
    }

    public void getPinpinReward()
    {
        AdUtils.PlayRewardAd("reward_pinpin", adEntity =>
        {
            EventUtils.OnEvent("reward_pinpin", "激励视频_拼拼红包");
            EventUtils.OnEvent("reward_all", "激励视频_拼拼红包");
            // adCode is the ad entity's codeId, or an empty string when the callback gets no
            // entity.
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            if (adEntity != null)
            {
                parameter.Add("adCode", adEntity.codeId);
            }
            else
            {
                parameter.Add("adCode", "");
                
            }
            HttpTool.Instance._Get<PassLevelData.Receive>(NetConfig.URL_TARGET_RED, parameter,
                result =>
                {
                    // balance is divided by 10000 and rounded to two decimals, so 123456 shows as
                    // 12.35; failures are ignored.
                    GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash+"", (Math.Round((decimal)result.balance / 10000, 2))+"", 9, isNewUser);
                }, (code, mes) =>
                {

                });
        });
           
    }

    // 过关获取数据
    public void getPassLevelReward()
    {
        // Stores uuid for receivePassLevel; passage 1 shows pass dialog type 6 and any other
        // passage type 1. Both the success and the failure path hide the big picture and turn taps
        // back on.
        HttpTool.Instance._Get<PassLevelData>(NetConfig.URL_PICTURE_PASS, null, result =>
        {
            passLevelImage.gameObject.SetActive(false);
            uuid = result.uuid;
            if(passAge == 1){
                GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(6, 1, true, false);
            }else{
                GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(1, 1, true, false);
            }
            GameObject.Find("music").GetComponent<MusicControl>().playPicturePuzzleFinishAudio();
            isClickItem = true;
        }, (code, mes) =>
        {
            passLevelImage.gameObject.SetActive(false);
            isClickItem = true;
        });
    }

    /// <summary>
    /// Same flow as the parameterless overload, with secretOrder added to the request.
    /// </summary>
    public void getPassLevelReward(string order)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();
        parameter.Add("secretOrder", order);
        HttpTool.Instance._Get<PassLevelData>(NetConfig.URL_PICTURE_PASS, parameter, result =>
        {
            passLevelImage.gameObject.SetActive(false);
            uuid = result.uuid;
            if(passAge == 1){
                GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(6, 1, true, false);
            }else{
                GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(1, 1, true, false);
            }
            GameObject.Find("music").GetComponent<MusicControl>().playPicturePuzzleFinishAudio();
            isClickItem = true;
        }, (code, mes) =>
        {
            passLevelImage.gameObject.SetActive(false);
            isClickItem = true;
        });
    }

    // 领取过关红包
    //param isShowVideo 是否是视频红包
    //param isNewUser 是否是新用户 显示的是红包到账还是零钱到账
    public void receivePassLevel(bool isShowVideo, bool isNewUser)
    {
        // The isNewUser parameter shadows the field and is what reaches the dialog. Both paths
        // send the uuid from the last pass reply; the video path sends the ad's codeId or an empty
        // string, the direct path always an empty adCode, and success refreshes the home info.
        if (isShowVideo)
        {
            AdUtils.PlayRewardAd("reward_all", adEntity =>
            {
                EventUtils.OnEvent("reward_levelsPacket", "激励视频_过关红包");
                EventUtils.OnEvent("reward_all", "激励视频_过关红包");
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                if (adEntity != null)
                {
                    parameter.Add("adCode", adEntity.codeId);
                }
                else
                {
                    parameter.Add("adCode", "");
                    
                }
                parameter.Add("uuid", uuid);
                HttpTool.Instance._Get<PassLevelData.Receive>(NetConfig.URL_PICTURE_PASSRED, parameter,
                    result =>
                    {
                        GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash+"", (Math.Round((decimal)result.balance / 10000, 2))+"", 1, isNewUser);
                        GameObject.Find("main").GetComponent<MainControl>().getHomeInfo(true, false);
                    }, (code, mes) =>
                    {

                    });
            });
        }
        else
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add("adCode", "");
            parameter.Add("uuid", uuid);
            HttpTool.Instance._Get<PassLevelData.Receive>(NetConfig.URL_PICTURE_PASSRED, parameter,
                result =>
                {
                    GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash+"", (Math.Round((decimal)result.balance / 10000, 2))+"", 1, isNewUser);
                    GameObject.Find("main").GetComponent<MainControl>().getHomeInfo(true, false);
                }, (code, mes) =>
                {

                });
        }
    }

    public void changeNewUserStatus()
    {
        // isNewUser is cleared on success and failure alike, so the guide counts as done either
        // way.
        HttpTool.Instance._Get<HomeData>(NetConfig.URL_COMPLETE_THIS_NOVICE_GUIDE, null, result =>
        {
            isNewUser = false;
        }, (code, mes) =>
        {
            isNewUser = false;
        });
    }

    IEnumerator setUrlImage(RawImage image, string url)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        // On a network or HTTP error the image keeps its old texture; the request is disposed in
        // both cases.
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
}
