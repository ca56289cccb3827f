/*
 * A debug panel that edits progress values and, for each road spline, drives the car along it
 * while recording sampled car poses to text files. Start collects each child CurvySpline of the
 * RoadController and wires the buttons. StartGMButtonClick toggles the panel and builds one road
 * entry per spline the first time. Recording is a chain: OnRoadTypeBtnClick activates one spline
 * and prepares the mover, SetStartTriggerPos places the start trigger and starts play,
 * CarController sets IsStartRecord at that trigger, and FixedUpdate samples until RecordCount runs
 * out, then saves and sets IsCurRoadFinsh. ISetAllBtnClick waits on that flag to step through the
 * splines in turn.
 */
using FluffyUnderware.Curvy;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class GMTools : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. CarController checks it for null before reading IsGenerBarrierPos.
    /// </summary>
    public static GMTools Instacne;
    [HideInInspector]
    public bool IsStartRecord;
    [HideInInspector]
    public bool IsGenerBarrierPos;

    [Header("下面这些值不需要调")]
    public Button StartGMButton;
    public Button SetAllButton;
    public Button AddLevel;
    public Button MLevel;
    public Button Reset;
    public Button LoginDay;
    public Button RedBall;
    public Button BlueBall;
    public Button ComboBtn;
    public Button Add100Btn;
    public Button M10Btn;
    public GameObject GM_View_ControlGO;
    public RoadController RoadController;
    public Transform LayoutParent;
    public InputField LevelInputField;
    /// <summary>
    /// Makes StartGMButtonClick build the road entries only on the first open.
    /// </summary>
    private bool IsRoadTypeInit = false;
    private List<CurvySpline> AllSplineArray = new List<CurvySpline>();
    /// <summary>
    /// 当然使用的轨道
    /// </summary>
    private CurvySpline GM_UseSpline;

    //车速
    [Header("车速")]
    public int Speed = 50;
    //间隔时间
    [Header("间隔时间")]
    public float Rate = 0.25f;
    //障碍物的最大数量
    [Header("障碍物最大数")]
    public int MaxBarrierCount = 70;
    //缓冲距离
    [Header("缓冲距离")]
    public int BufferLenth = 30;

    /// <summary>
    /// Appended to a spline's name to form the two output names: a spline named X gives X_Pos.txt
    /// and X_Rotate.txt.
    /// </summary>
    private string PoSsuffix = "_Pos";
    private string RotateSuffix = "_Rotate";

    private LevelData _levelData;

    public GameObject StartTrigger;

    private string FileName_Pos;

    private string FileName_Rotate;

    /// <summary>
    /// Handshake between FixedUpdate and ISetAllBtnClick. True means the current road is recorded
    /// and the next one may start.
    /// </summary>
    public bool IsCurRoadFinsh;

    private bool IsGMtoolShow;
    [HideInInspector]
    public bool IsGMRun;

    private void Awake()
    {
        Instacne = this;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        RecordCount = MaxBarrierCount;
        IsGenerBarrierPos = true;
        // Only children carrying a CurvySpline are kept, in child order, and ISetAllBtnClick
        // records them in that order.
        for (int i = 0; i < RoadController.transform.childCount; i++)
        {
            CurvySpline s_CurvySpline = RoadController.transform.GetChild(i).GetComponent<CurvySpline>();
            if (s_CurvySpline)
            {
                AllSplineArray.Add(s_CurvySpline);
            }
        }


        StartGMButton.onClick.AddListener(StartGMButtonClick);
        SetAllButton.onClick.AddListener(SetAllRoadBtnClick);
        AddLevel.onClick.AddListener(AddLevelBtnClick);
        MLevel.onClick.AddListener(MLevelBtnClick);
        Reset.onClick.AddListener(ResetAllBtnClick);
        LoginDay.onClick.AddListener(LoginDayBtnClick);
        RedBall.onClick.AddListener(RedBallBtnClicl);
        BlueBall.onClick.AddListener(BlueBallBtnClicl);
        ComboBtn.onClick.AddListener(ComboBtnClicl);
        Add100Btn.onClick.AddListener(Add10BtnClick);
        M10Btn.onClick.AddListener(M10BtnClick);
        yield break;
    }
    /// <summary>
    /// Each level button changes CurLevel, refreshes progress, clears barriers and changes the road
    /// type. SetRoad then waits until the mover reports IsConfigured before resetting the player.
    /// </summary>
    private void AddLevelBtnClick()
    {
        DataManager.Instance.playerData.CurLevel++;
        UI_ProgressDialog.Instance.OnLevelUp();
        PlayerController.Instance.BarrierPool.DespawnAll();
        RoadController.Instance.ChangeRoadType();
        StartCoroutine(SetRoad());
    }
    private void Add10BtnClick()
    {
        DataManager.Instance.playerData.CurLevel += 10;
        UI_ProgressDialog.Instance.OnLevelUp();
        PlayerController.Instance.BarrierPool.DespawnAll();
        RoadController.Instance.ChangeRoadType();
        StartCoroutine(SetRoad());
    }
    private void MLevelBtnClick()
    {
        DataManager.Instance.playerData.CurLevel--;
        UI_ProgressDialog.Instance.OnLevelUp();
        PlayerController.Instance.BarrierPool.DespawnAll();
        RoadController.Instance.ChangeRoadType();
        StartCoroutine(SetRoad());
    }
    private void M10BtnClick()
    {
        DataManager.Instance.playerData.CurLevel -= 10;
        UI_ProgressDialog.Instance.OnLevelUp();
        PlayerController.Instance.BarrierPool.DespawnAll();
        RoadController.Instance.ChangeRoadType();
        StartCoroutine(SetRoad());
    }
    IEnumerator SetRoad()
    {
        yield return new WaitUntil(() => PlayerController.Instance._PlayerMove.IsConfigured == true);
        PlayerController.Instance.ResetPlayer();
    }
    private void ResetAllBtnClick()
    {
        // Deletes every PlayerPrefs key and reloads the scene at build index 0.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }
    private void LoginDayBtnClick()
    {
        DataManager.Instance.playerData.PlayerLoginDays+=2;
    }
    private void RedBallBtnClicl()
    {
        DataManager.Instance.playerData.PlayerRedBallScore+=500;
    }
    private void BlueBallBtnClicl()
    {
        DataManager.Instance.playerData.PlayerBuleBallScore+=500;
    }
    private void ComboBtnClicl()
    {
        DataManager.Instance.playerData.PlayerComboScore+=500;
    }
    /// <summary>
    /// Each press flips the panel's visibility. For each spline it clones the first child of
    /// LayoutParent as a template, resets its local transform, and gives it the spline's name.
    /// </summary>
    private void StartGMButtonClick()
    {
        IsGMtoolShow = !IsGMtoolShow;
        GM_View_ControlGO.SetActive(IsGMtoolShow);
        if (IsRoadTypeInit)
        {
            return;
        }
        for (int i = 0; i < AllSplineArray.Count; i++)
        {
            GameObject go = GameObject.Instantiate(LayoutParent.GetChild(0).gameObject);
            go.transform.SetParent(LayoutParent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.SetActive(true);
            go.GetComponent<GM_SelectRoad>().Name = AllSplineArray[i].name;
            go.transform.GetChild(0).GetComponent<Text>().text = AllSplineArray[i].name;
        }
        IsRoadTypeInit = true;
    }

    public void SetAllRoadBtnClick()
    {
        StartCoroutine(ISetAllBtnClick());
        IsGMRun = true;
    }

    /// <summary>
    /// IsCurRoadFinsh is set true before the loop so the first spline starts at once. Each later
    /// spline waits until FixedUpdate marks the previous recording done. OnRoadTypeBtnClick
    /// overwrites the file names set here.
    /// </summary>
    IEnumerator ISetAllBtnClick()
    {
        FileName_Pos = AllSplineArray[0].gameObject.name + PoSsuffix;
        FileName_Rotate = AllSplineArray[0].gameObject.name + RotateSuffix;
        PlayerController.Instance.BarrierPool.DespawnAll();
        IsCurRoadFinsh = true;
        for (int i = 0; i < AllSplineArray.Count; i++)
        {
            yield return new WaitUntil(() => this.IsCurRoadFinsh == true);
            OnRoadTypeBtnClick(AllSplineArray[i].gameObject.name);
            IsCurRoadFinsh = false;
        }
    }

    /// <summary>
    /// Hides every collected spline, then activates the one whose name matches a direct child of
    /// RoadController and hands it to the mover. File names follow the chosen spline.
    /// </summary>
    public void OnRoadTypeBtnClick(string name)
    {
        FileName_Pos = name + PoSsuffix;
        FileName_Rotate = name + RotateSuffix;
        for (int i = 0; i < AllSplineArray.Count; i++)
        {
            AllSplineArray[i].gameObject.SetActive(false);
        }
        GM_UseSpline = RoadController.transform.Find(name).GetComponent<CurvySpline>();
        GM_UseSpline.gameObject.SetActive(true);
        PlayerController.Instance._PlayerMove.Spline = GM_UseSpline;
        StartCoroutine(SetPlayerPostion());
    }

    /// <summary>
    /// Waits for the mover to report a positive Length. It then reads the level from the input
    /// field, falling back to level 1 when the text does not parse, and prepares the mover at that
    /// level's StartPotion using the panel's Speed.
    /// </summary>
    IEnumerator SetPlayerPostion()
    {
        yield return new WaitUntil(() => PlayerController.Instance._PlayerMove.Length > 0f);
        int s_Level;

        if (int.TryParse(LevelInputField.text, out s_Level))
        {
            _levelData = DataManager.Instance.GetLevelDataByID(s_Level);
        }
        else
        {
            _levelData = DataManager.Instance.GetLevelDataByID(1);
        }

        PlayerController.Instance._PlayerMove.InitialPosition = (float)_levelData._LevefConfig.StartPotion;
        PlayerController.Instance._PlayerMove.Speed = Speed;
        PlayerController.Instance._PlayerMove.Prepare();
        StartCoroutine(CameraManager.Instance.IResetCamera(true));
    }

    public void SetStartTriggerPos()
    {
        // The mover position is the start-line length plus BufferLenth, divided by the spline
        // Length, plus StartPotion.
        OrientedPoint s_Point = PlayerController.Instance._PlayerMove.GetOrientedPoint((PlayerController.Instance.StartLineLenth + BufferLenth) / PlayerController.Instance._PlayerMove.Length + (float)_levelData._LevefConfig.StartPotion);
        StartTrigger.transform.position = s_Point.position;
        StartTrigger.transform.rotation = s_Point.rotation;
        StartTrigger.SetActive(true);

        // Emptying the buffers and restoring RecordCount makes each run write only its own road.
        posStrValue = string.Empty;
        rotateStrValue = string.Empty;
        isEnough = true;
        RecordCount = MaxBarrierCount;
        PlayerController.Instance._PlayerMove.Play();
        IsGMRun = true;
    }

    private string posStrValue;
    private string rotateStrValue;

    private float timer;

    private int RecordCount;

    private bool isEnough = true;

    /// <summary>
    /// Time.deltaTime inside FixedUpdate is the fixed step. Each time the accumulated time reaches
    /// Rate, one pose is appended: position with y lowered by 0.2, and Euler angles,
    /// comma-separated in invariant culture and ended by "_". With MaxBarrierCount 70, samples are
    /// taken at counts 70 down to 0, which is 71 samples, and the tick at -1 saves.
    /// </summary>
    private void FixedUpdate()
    {
        if (IsStartRecord)
        {
            timer += Time.deltaTime;
            if (timer >= Rate)
            {
                if (RecordCount < 0)
                {
                    // isEnough allows a single save until SetStartTriggerPos sets it again.
                    if (isEnough)
                    {
                        SaveFile();
                        PlayerController.Instance._PlayerMove.Stop();
                        isEnough = false;
                        IsStartRecord = false;
                        IsCurRoadFinsh = true;
                    }
                }
                else
                {
                    posStrValue += PlayerController.Instance._CarController.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + (PlayerController.Instance._CarController.transform.position.y - 0.2f).ToString(CultureInfo.InvariantCulture) +
                                    "," + PlayerController.Instance._CarController.transform.position.z.ToString(CultureInfo.InvariantCulture) + "_";
                    rotateStrValue += PlayerController.Instance._CarController.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + PlayerController.Instance._CarController.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) +
                                    "," + PlayerController.Instance._CarController.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture) + "_";
                }
                RecordCount--;
                // Resetting to zero drops any overshoot, so samples are at least Rate apart.
                timer = 0f;
            }
        }
    }

    /// <summary>
    /// Writes to Application.dataPath/Resources/Config/Road, replacing any file with the same name.
    /// File.WriteAllText throws if that folder does not exist.
    /// </summary>
    void SaveFile()
    {
        string s_DataPath = Application.dataPath;
        string s_FileName = s_DataPath + "/Resources/Config/Road/" + FileName_Pos + ".txt";
        string s_RotateFileName = s_DataPath + "/Resources/Config/Road/" + FileName_Rotate + ".txt";
        File.WriteAllText(s_FileName, posStrValue, Encoding.UTF8);
        File.WriteAllText(s_RotateFileName, rotateStrValue, Encoding.UTF8);
    }
}
