/*
 * Shows one withdrawal option in the wallet list and, when tapped, hands its id to the
 * MyWalletControl on the "my_wallet" object and asks it to updateItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyWalletItemControl : MonoBehaviour
{
    public Image myWalletItem; // 选择线
    public Image myWalletTagBg; // 新增文本背景image
    public Text myWalletItemNumber; // 现金文本
    public Text myWalletItemTagText; // 新增文本
    public TaskData itemData; //任务数据
    public Sprite[] bgImages; //选中和未选中背景

    public MyWalletData.Withdraw data; // 提现数据
    public int selectId; // 选中的id

    public void updateData(MyWalletData.Withdraw data)
    {
        // An item counts as selected when data.id equals selectId, which must be set before this
        // call; selected uses bgImages[1] with white text, otherwise bgImages[0] with brown text.
        if (data.id == selectId)
        {
            myWalletItem.sprite = bgImages[1];
            myWalletItemNumber.color = new Color32(255, 255, 255, 255);
        }
        else
        {
            myWalletItem.sprite = bgImages[0];
            myWalletItemNumber.color = new Color32(188, 135, 91, 255);
        }

        myWalletItemNumber.text = data.cashStr + data.unit;
        // An empty text hides the tag background completely instead of showing an empty label.
        if (!data.text.Equals(""))
        {
            myWalletItemTagText.text = data.text;
            myWalletTagBg.gameObject.SetActive(true);
        }
        else
        {
            myWalletTagBg.gameObject.SetActive(false);
        }

        // Kept so itemClick knows which id to report.
        this.data = data;
    }

    //点击监听
    public void itemClick()
    {
        GameObject.Find("my_wallet").GetComponent<MyWalletControl>().selectId = data.id;
        GameObject.Find("my_wallet").GetComponent<MyWalletControl>().updateItem();
    }
}
