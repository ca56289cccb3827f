/*
 * Builds one text line for each item ID in DataManager's notice list: the item's localized
 * description, with each underscore replaced by the item's purchase condition. The close button
 * clears that list, so the next showing starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the items unlocked since it was last closed (DataManager.PlayNeedNoticeList); closing it empties
/// that list.
/// </summary>
public class UI_SkinRewardDialog : UIBase
{
    public Text RewardText;
    public Button CloseBtn;
    void Start()
    {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
    }

    public override void OnShow(string value = null)
    {
        string s = string.Empty;
        for (int i = 0; i < DataManager.Instance.PlayNeedNoticeList.Count; i++)
        {
            ShopData shopData = DataManager.Instance.GetShopDataByID(DataManager.Instance.PlayNeedNoticeList[i]);
            s += DataManager.Instance.GetDiffLanguByID(shopData.Desc).Replace("_", shopData.GouMaiCondition.ToString()) + "\n";
        }
        // TrimEnd drops the newline after the last entry, and an empty list gives empty text.
        RewardText.text = s.TrimEnd('\n');
    }

    void OnCloseBtnClick()
    {
        MusicController.Instance.PlayMusicEff("Btn");
        DataManager.Instance.PlayNeedNoticeList.Clear();
        UIPanelManager.Instance.HideUI(this.id);
    }
}
