/*
 * Draws the level progress bar: the current and next level numbers, their badge colours, the
 * background gradient and the fill. RecordLevel caches the level last drawn, so OnLevelUp redraws
 * only when the level has changed. The -1 start value forces a first draw. UpdatePlayerProgram is
 * public and can be called alone to move the fill without redrawing colours.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ProgressDialog : UIBase
{
    int RecordLevel = -1;

    public Text PlayerCurLevel;
    public Text PlayerNextLevel;
    public Image CurLevelImg;
    public Image NextLevelImg;
    public Image ProgramImg;
    public Transform BGTrans;
    public Image ProgramImage;
    Color BG_StartColor;
    Color BG_EndColor;

    Color CurLevImgColor;
    Color NextLevImgColor;

    public static UI_ProgressDialog Instance;
    private void Awake()
    {
        Instance = this;
    }
    private void OnEnable()
    {
        OnLevelUp();
    }
    //玩家升级
    public void OnLevelUp()
    {
        if (RecordLevel == DataManager.Instance.playerData.CurLevel)
        {
            return;
        }
        // Colours, labels and fill are redrawn before RecordLevel is updated, so an exception
        // part-way leaves the cache unchanged and the next call retries.
        SetBG_Color();
        UpdatePlayerLevel();
        UpdatePlayerProgram();
        RecordLevel = DataManager.Instance.playerData.CurLevel;
    }

    //更新玩家进度条
    public void UpdatePlayerProgram()
    {
        if (PlayerController.Instance.CurLevelLenth == 0)
        {
            ProgramImage.fillAmount = 0;
        }
        else
        {
            // For example, 30 of 120 steps gives a fill of 0.25. A zero length is handled above to
            // avoid division by zero.
            ProgramImage.fillAmount = (float)PlayerController.Instance.PlayerPassedIndex / PlayerController.Instance.CurLevelLenth;
        }
    }


    //设置背景色调
    void SetBG_Color()
    {
        int curLev = DataManager.Instance.playerData.CurLevel;
        // Level 0 or below keeps the existing colours.
        if (curLev <= 0)
        {
            return;
        }
        int nextLev = curLev + 1;
        // Clamps the next level to the array length. With 20 entries, level 19 gives 20, and level
        // 20 also gives 20.
        if (nextLev >= DataManager.LevelDataArray.Length)
        {
            nextLev = DataManager.LevelDataArray.Length;
        }
        LevelData curLevelData = DataManager.Instance.GetLevelDataByID(curLev);
        LevelData nextleveldata = DataManager.Instance.GetLevelDataByID(nextLev);
        // Each colour is applied only when its config string parses. A failed parse leaves that
        // element's previous colour in place.
        if (ColorUtility.TryParseHtmlString(curLevelData._LevefConfig.BGStartColor, out BG_StartColor))
        {
            // The background shader's _StartColor and _EndColor properties receive the parsed
            // gradient ends.
            BGTrans.GetComponent<MeshRenderer>().material.SetColor("_StartColor", BG_StartColor);
        }
        if (ColorUtility.TryParseHtmlString(curLevelData._LevefConfig.BGEndColor, out BG_EndColor))
        {
            BGTrans.GetComponent<MeshRenderer>().material.SetColor("_EndColor", BG_EndColor);
        }

        if (ColorUtility.TryParseHtmlString(curLevelData._LevefConfig.ProgramColor, out CurLevImgColor))
        {
            CurLevelImg.color = CurLevImgColor;
        }
        if (ColorUtility.TryParseHtmlString(nextleveldata._LevefConfig.ProgramColor, out NextLevImgColor))
        {
            NextLevelImg.color = NextLevImgColor;
        }
        // The bar fill uses the current level's colour.
        ProgramImg.color = CurLevImgColor;
    }

    public void UpdatePlayerLevel()
    {
        PlayerCurLevel.text = DataManager.Instance.playerData.CurLevel.ToString();
        PlayerNextLevel.text = (DataManager.Instance.playerData.CurLevel + 1).ToString();
    }
}
