/*
 * Fills the lost screen on activation: it refreshes the red-dot marker, stops the car's wind
 * effect and shows how far through the level the player got. The Home and Restart buttons hand
 * control to PlayerController and then hide this panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_LostView : UIBase
{
    public Text LevelText;
    public Button HomeBtn;
    public GameObject RedGO;
    public Button RestartBtn;
    public Text FinishedText;
    public Text GameOverText;
    private void OnEnable()
    {
        DataManager.Instance.CheckIsHaveNewAch();
        PlayerController.Instance._CarController.StopWindSpeed();
        if (DataManager.Instance.PlayerNeedCheckList.Count > 0)
        {
            RedGO.SetActive(true);
        }
        else
        {
            RedGO.SetActive(false);
        }


        // Truncates the progress percentage, e.g. 59 of 60 steps gives 98.33, which shows as 98.
        // It is capped at 99 so a lost run never reads 100%.
        int num = (int)((float)PlayerController.Instance.PlayerPassedIndex / PlayerController.Instance.CurLevelLenth * 100);
        if (num >= 100)
        {
            num = 99;
        }
        FinishedText.text = string.Format("{0} {1}%", DataManager.Instance.GetDiffLanguByID(7), num);
    }
    void Start()
    {
        GameOverText.text = DataManager.Instance.GetDiffLanguByID(10);
        LevelText.text = string.Format("{0}", DataManager.Instance.GetDiffLanguByID(8));
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        RestartBtn.onClick.AddListener(OnRestartBtnClick);
    }
    void OnHomeBtnClick()
    {
        MusicController.Instance.PlayMusicEff("Btn");
        PlayerController.Instance.LostView_BackToHome();

        UIPanelManager.Instance.HideUI(this.id);
    }
    void OnRestartBtnClick()//重新进入游戏
    {
        MusicController.Instance.PlayMusicEff("Btn");
        MusicController.Instance.PlayMusicBG("Game");
        PlayerController.Instance.LostView_Restart();
        UIPanelManager.Instance.HideUI(this.id);
    }

}
