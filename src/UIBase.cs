using UnityEngine;

public enum UiId{
    ID_HomeView,
    UI_MainView,
    ID_ProgressDialog,
    ID_PromptDialog,
    ID_LostView,
    ID_ReviveView,
    ID_WinView,
    ID_PauseView,
    ID_SkinRewardDialog,
    ID_ShopView,
    ID_SettingDialog
}

/// <summary>
/// A panel that UIPanelManager shows and hides by its id.
/// </summary>
public class UIBase : MonoBehaviour {
    public UiId id;

    /// <summary>
    /// Runs each time UIPanelManager shows the panel, after it is activated.
    /// </summary>
    public virtual void OnShow(string value = null) {
    }
}
