/*
 * Drives the in-play overlay: the score, the floating "+n" text, the combo text, the pause button
 * and the revive sequence. OnShow with a non-empty value starts a revive. Update then counts down
 * from 4.5 seconds, calls ReadlyToPlay, and blinks the car for 2 seconds while
 * PlayerController.IsWuDi is held true. OnDisable ends any of these phases and restores the car
 * renderer and flags.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_MainView : UIBase
{
    public Button StopBtn;
    public Text ScoreText;
    public static UI_MainView Instance;
    public Text CounText;
    public Text PiaoZiText;
    public Text ComboText;
    public Text LevelText;
    public GameObject LevelBG_Go;
    bool IsRevive = false;
    public float timer = 4.5f;
    MeshRenderer CarMeshRenderer;
    bool IsStartMove = false;
    float WuDiTimer = 2f;
    void Start()
    {
        StopBtn.onClick.AddListener(OnStopBtnClick);
        Instance = this;
    }
    private void OnDisable()
    {
        // Zeroes the timers and forces the renderer back on, so leaving mid-blink never leaves the
        // car hidden or still marked IsWuDi.
        WuDiTimer = 0;
        CarMeshRenderer.enabled = true;
        PlayerController.Instance.IsWuDi = false;
        IsStartMove = false;
        CounText.gameObject.SetActive(false);
        PlayerController.Instance._PlayerMove.IsOnUI = false;
    }
    private void OnEnable()
    {
        CarMeshRenderer = PlayerController.Instance.PlayerCar.GetComponent<MeshRenderer>();
        timer = 4.5f;
        LevelText.text = string.Format("{0} {1}", DataManager.Instance.GetDiffLanguByID(9), DataManager.Instance.playerData.CurLevel);
        UIPanelManager.Instance.ShowUI(UiId.ID_ProgressDialog);
        UI_ProgressDialog.Instance.UpdatePlayerProgram();
        UpdatePlayerScore(PlayerController.Instance.CurPlayerScore.ToString());
        // OnEnable clears IsRevive, so the countdown only runs if OnShow sets it after activation.
        IsRevive = false;
    }

    public override void OnShow(string value = null)
    {
        // A non-empty value marks a revive. It hides the level banner and arms the countdown in
        // Update.
        if (!string.IsNullOrEmpty(value))
        {
            LevelBG_Go.SetActive(false);
            IsRevive = true;
        }
        else
        {
            LevelBG_Go.SetActive(true);
            IsRevive = false;
        }
    }

    void OnStopBtnClick()
    {
        MusicController.Instance.PlayMusicEff("Btn");
        PlayerController.Instance._PlayerMove.Stop();
        // Game time goes to 0 here and is set back to 1 by the pause view's buttons.
        GlobalController.SetGameTime(0);
        UIPanelManager.Instance.ShowUI(UiId.ID_PauseView);
    }

    //更新玩家分数
    public void UpdatePlayerScore(string score)
    {
        ScoreText.text = score;
        // Pops the score to 1.5x in 0.2 s, then eases back to 1x in 0.1 s.
        ScoreText.rectTransform.DOScale(1.5f, 0.2f).OnComplete(() => { ScoreText.rectTransform.DOScale(1f, 0.1f); });
    }

    public void CurScoreAnimation(Vector3 pos, int score)
    {
        PiaoZiText.text = string.Format("+{0}", score);
        PiaoZiText.color = Color.white;


        pos.y += 200;
        // Turns a screen point measured from the bottom-left into an offset from the centre, after
        // lifting it 200. On a 1080x1920 screen, (540, 960) becomes (0, 200).
        pos.x -= Screen.width * 0.5f;
        pos.y -= Screen.height * 0.5f;
        PiaoZiText.transform.localPosition = pos;
        // Blendable tweens add together, so repeated calls stack their drift and fade instead of
        // cancelling each other.
        PiaoZiText.transform.DOBlendableLocalMoveBy(new Vector3(0, 120, 0), 1.5f);

        Color endColor = Color.white;
        endColor.a = 0;
        PiaoZiText.DOBlendableColor(endColor, 1.5f).SetEase(Ease.Linear);
    }

    //Combo评价动画
    public void ComboEvaulateAnimation(string evaulation)
    {
        ComboText.text = evaulation;
        // Bounces the text up to full size over 0.6 s, then snaps it to zero scale so it stays
        // hidden until the next call.
        ComboText.rectTransform.DOScale(1f, 0.6f).SetEase(Ease.OutBounce).OnComplete(() => { ComboText.rectTransform.localScale = Vector3.zero; }
        );
    }

    private void Update()
    {
        if (IsRevive)
        {
            //濒死时的R效果
            timer -= Time.deltaTime;
            CounText.gameObject.SetActive(true);
            // Truncation shows 4, 3, 2, then 1 during the final second, because the countdown
            // stops at 1 rather than 0.
            CounText.text = ((int)timer).ToString();
            if (timer <= 1f)
            {
                IsRevive = false;
                CounText.gameObject.SetActive(false);
                ReadlyToPlay();
                IsStartMove = true;
                WuDiTimer = 2f;
            }
        }
        else if (IsStartMove)
        {
            //开始后的前2秒避免汽车一复活就直接死掉
            WuDiTimer -= Time.deltaTime;
            // Parity flips every 0.1 s, so the car toggles visibility ten times a second. At 1.95
            // s the quotient is 19, which is odd, so the car is hidden.
            int num = (int)(WuDiTimer / 0.1f);
            CarMeshRenderer.enabled = (num % 2 == 0) ? true : false;
            PlayerController.Instance.IsWuDi = true;
            if (WuDiTimer <= 0)
            {
                PlayerController.Instance.IsWuDi = false;
                CarMeshRenderer.enabled = true;
                IsStartMove = false;
            }
        }
    }

    //复活倒计时读取完成后
    void ReadlyToPlay()
    {
        //倒计时结束让汽车移动到结束的位置
        timer = 4.5f;
        PlayerController.Instance._PlayerMove.MoveCarToDesPos();
    }
}
