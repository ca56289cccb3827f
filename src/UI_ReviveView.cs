/*
 * Runs the revive offer: activation pauses the music, resets a 6-second countdown and shows the
 * level progress percentage. Update fills the ring and, once time is up, takes the same path as
 * the No button. Both buttons only call PlayerController, which decides what happens next.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ReviveView : UIBase
{
    Button NoReliveBtn;
    Button ReliveBtn;
    public Text FinishedText;

    public Image TimeCountImg;

    /// <summary>
    /// Length of the countdown in seconds. After 3 s the fill is 0.5.
    /// </summary>
    float CountTimer = 6;
    private bool IsCount = true;
    private float Timer = 0;

    public Text ReliveText;
    public Text NoThinkText;
    private void OnEnable()
    {
        MusicController.Instance.Pause();
        Timer = 0;
        IsCount = true;
        TimeCountImg.fillAmount = 0;

        int num = (int)((float)PlayerController.Instance.PlayerPassedIndex / PlayerController.Instance.CurLevelLenth * 100);
        if (num >= 100)
        {
            num = 99;
        }
        FinishedText.text = string.Format("{0} {1}%", DataManager.Instance.GetDiffLanguByID(7), num);
    }
    void Start()
    {
        // The buttons are found by hierarchy position (child 0, and child 2 of child 1), so
        // reordering children breaks these lookups.
        NoReliveBtn = transform.GetChild(0).GetComponent<Button>();
        ReliveBtn = transform.GetChild(1).GetChild(2).GetComponent<Button>();
        ReliveBtn.onClick.AddListener(OnReliveBtnClick);
        NoReliveBtn.onClick.AddListener(OnNoReliveBtnClick);
        ReliveText.text = DataManager.Instance.GetDiffLanguByID(13);
        NoThinkText.text = DataManager.Instance.GetDiffLanguByID(12);
    }

    //关闭复活界面
    void OnNoReliveBtnClick()
    {
        PlayerController.Instance.ReviveView_No();
    }

    //播放广告后开始复活
    void OnReliveBtnClick()
    {
        PlayerController.Instance.ReviveView_Yes();
    }
    private void Update()
    {
        if (IsCount)
        {
            Timer += Time.deltaTime;
            float progarm = Timer / CountTimer;
            TimeCountImg.fillAmount = progarm;
            // The threshold sits just below 1 to absorb float error. IsCount drops first so the
            // timeout fires only once per activation.
            if (progarm >= 0.99999f)//时间超过
            {
                IsCount = false;
                OnNoReliveBtnClick();//不计算时间就直接返回主界面
            }
        }
    }
}
