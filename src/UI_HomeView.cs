/*
 * Runs the home screen, the hub that sends the player into play, the shop and the settings dialog.
 * Start wires the buttons and sets the start label; OnEnable runs each time the screen is shown
 * and refreshes the progress dialog, the car state, the best-achievement text, the red-dot marker
 * and any pending reward dialog. Navigation handlers first close a settings dialog this view
 * opened, then hide or show panels through UIPanelManager. IsShowSetingPanel is this view's own
 * record of whether it opened the settings dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_HomeView : UIBase
{
    public Button StartGameBtn;
    public Text BestScore;
    public Button SettingBtn;
    public Button ShareBtn;
    public Button ShopBtn;
    public Button AchievementBtn;
    bool IsShowSetingPanel = false;
    public Text PlayerBestAchiece;
    public GameObject NeedCheckRedGo;
    public Text StartText;
    public static UI_HomeView Instance;
    void Start()
    {
        Instance = this;
        StartGameBtn.onClick.AddListener(OnStartPlayBtnClick);
        ShopBtn.onClick.AddListener(OnShopBtnClick);
        SettingBtn.onClick.AddListener(OnSettingBtnClick);
        AchievementBtn.onClick.AddListener(OnAchievementBtnClick);
        StartText.text = DataManager.Instance.GetDiffLanguByID(11);
    }
    private void OnEnable()
    {
        // Refreshes on every activation, including a return from a finished or lost run, so the
        // car is reset to parameter 0 and moved back to the origin each time.
        UIPanelManager.Instance.ShowUI(UiId.ID_ProgressDialog);
        PlayerController.Instance.UpdateCarPar(0);
        UpdatePlayerBestAchieve();
        CheckHomeViewRed();
        CheckReward();
        if (PlayerController.Instance._CarController)
        {
            PlayerController.Instance._CarController.transform.localPosition = Vector3.zero;
        }
        MusicController.Instance.PlayMusicBG("BG");
    }

    //红点检测
    public void CheckHomeViewRed()
    {
        // The need-check list is rebuilt first, so the count below is current. With 3 entries,
        // NeedCheckID becomes element [2], the most recent one; with none it is -1 and the marker
        // hides.
        DataManager.Instance.CheckIsHaveNewAch();
        int need = DataManager.Instance.PlayerNeedCheckList.Count;
        if (need > 0)
        {
            GlobalController.NeedCheckID = DataManager.Instance.PlayerNeedCheckList[need - 1];
            NeedCheckRedGo.SetActive(true);
        }
        else
        {
            GlobalController.NeedCheckID = -1;
            NeedCheckRedGo.SetActive(false);
        }
    }
    //奖励检测
    public void CheckReward()
    {
        if (DataManager.Instance.PlayNeedNoticeList.Count > 0)
        {
            UIPanelManager.Instance.ShowUI(UiId.ID_SkinRewardDialog);
        }
    }

    void OnStartPlayBtnClick()
    {
        MusicController.Instance.PlayMusicEff("Btn");
        MusicController.Instance.PlayMusicBG("Game");
        CameraManager.Instance.ResetCamera();
        // Closes the settings dialog before leaving so it does not stay open over the main view.
        ForgetCloseSettingPanel();

        UIPanelManager.Instance.HideUI(this.id);
        UIPanelManager.Instance.ShowUI(UiId.UI_MainView);
    }
    void OnShopBtnClick()
    {
        MusicController.Instance.PlayMusicEff("Btn");
        ForgetCloseSettingPanel();
        UIPanelManager.Instance.ShowUI(UiId.ID_ShopView);
    }
    void OnSettingBtnClick()
    {
        MusicController.Instance.PlayMusicEff("Btn");
        if (!IsShowSetingPanel)
        {
            UIPanelManager.Instance.ShowUI(UiId.ID_SettingDialog);
        }
        else
        {
            UIPanelManager.Instance.HideUI(UiId.ID_SettingDialog);
        }
        // Flips on each click, so the flag and the dialog stay paired as long as only this view
        // opens and closes it.
        IsShowSetingPanel = !IsShowSetingPanel;
    }
    //忘记关闭设置界面
    public void ForgetCloseSettingPanel()
    {
        // Only acts when this view opened the dialog, which makes it harmless to call from every
        // navigation handler.
        if (IsShowSetingPanel)
        {
            UIPanelManager.Instance.HideUI(UiId.ID_SettingDialog);
            IsShowSetingPanel = false;
        }
    }
    void UpdatePlayerBestAchieve()
    {
        PlayerBestAchiece.text = DataManager.Instance.playerData.PlayerAchieve.ToString();
    }
    void OnAchievementBtnClick()
    {

    }
}
