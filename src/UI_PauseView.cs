/*
 * Shows the paused state: activation pauses the music and prints the level progress percentage,
 * capped at 99 the same way as on the lost screen. Both buttons set game time back to 1, undoing
 * the 0 set by the main view's stop button, before PlayerController resumes play or returns home.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_PauseView : UIBase
{
    public Button PlayButton;
    public Button HomeButton;
    public Text ProgramText;
    void Start()
    {
        PlayButton.onClick.AddListener(OnPlayBtnClick);
        HomeButton.onClick.AddListener(OnHomeButtonClick);
    }
    private void OnEnable()
    {
        MusicController.Instance.Pause();
        // Truncated percentage, capped at 99 so a paused run never reads 100%.
        int num = (int)((float)PlayerController.Instance.PlayerPassedIndex / PlayerController.Instance.CurLevelLenth * 100);
        if (num >= 100)
        {
            num = 99;
        }
        ProgramText.text = string.Format("{0}{1}%", DataManager.Instance.GetDiffLanguByID(7), num);
    }

    void OnPlayBtnClick()
    {
        GlobalController.SetGameTime(1);
        MusicController.Instance.PlayMusicEff("Btn");
        MusicController.Instance.Resum();
        PlayerController.Instance.PauseView_Play();
    }
    void OnHomeButtonClick()
    {
        GlobalController.SetGameTime(1);
        MusicController.Instance.PlayMusicEff("Btn");
        PlayerController.Instance.PauseView_BackHome();
    }
}
