/*
 * Shows a notice for a shop item. OnShow parses the value as a shop ID, clears
 * DataManager.UnLockItemID, fills the item's description with its purchase condition, and hides
 * the panel after 3 seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_PromptDialog : UIBase
{
    //提示宝石不足界面
    public Text NoticeText;
    //显示
    public override void OnShow(string value = null)
    {
        if (!string.IsNullOrEmpty(value))
        {
            DataManager.Instance.UnLockItemID = -1;
            // int.Parse throws on a non-numeric value, so callers must pass a bare ID.
            ShopData shopData = DataManager.Instance.GetShopDataByID(int.Parse(value));
            string s = DataManager.Instance.GetDiffLanguByID(shopData.Desc);
            // Every "_" in the text becomes the condition, so "A _ B" with 500 reads "A 500 B".
            s = s.Replace("_", shopData.GouMaiCondition.ToString());
            NoticeText.text = s;
            StartCoroutine(HideSelf());
        }
    }
    IEnumerator HideSelf()
    {
        yield return new WaitForSeconds(3f);
        UIPanelManager.Instance.HideUI(this.id);
    }

}
