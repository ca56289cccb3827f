/*
 * Loads game configuration from Resources and keeps player progress in PlayerPrefs. ReadConfigs
 * runs the steps in a fixed order. Player data comes first, then shop items, which parse the owned
 * and unchecked item lists and check unlocks. Language strings and level data follow, and last
 * come barrier positions and rotations for each road spline, after which the road controller is
 * told to change road type. Progress lives in playerData plus three item-ID lists, and
 * SavePlayerConfig turns the lists back into underscore strings before writing. Lookups are linear
 * scans over the loaded arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Globalization;
using FluffyUnderware.Curvy;

public class DataManager : MonoBehaviour {
    public static DataManager Instance;

    /// <summary>
    /// Set by ReadLevelConfig; it stays null if the level asset is missing or empty.
    /// </summary>
    public static LevelData[] LevelDataArray;

    public static Dictionary<int, Transform> CarObjDictionary = new Dictionary<int, Transform>();
    public static Dictionary<int, Transform> RoadObjDictionary = new Dictionary<int, Transform>();

    /// <summary>
    /// The level read from saved prefs at load time, kept apart from playerData.CurLevel. It is set
    /// only when the saved version matches.
    /// </summary>
    public int RecordPlayerOrgLevel;

    [HideInInspector]
    public PlayerData playerData = new PlayerData();
    [HideInInspector]
    public List<int> PlayNeedNoticeList = new List<int>();
    [HideInInspector]
    public List<int> PlayerNeedCheckList = new List<int>();
    [HideInInspector]
    public List<int> PlayerHaveItemList = new List<int>();

    private static string ConfigReadPath;
    public static LanguageData[] LanguageConfigArray;
    public static ShopData[] ShopConfigArray;


    [HideInInspector]
    public Transform RoadParenTransform;
    public static List<CurvySpline> AllCurvyList = new List<CurvySpline>();
    /// <summary>
    /// Keyed by road ID, which is the spline object's name parsed as an int. Each list holds one
    /// position per barrier slot, and index k lines up with BarrierRotateDic.
    /// </summary>
    public Dictionary<int, List<Vector3>> BarrierPosDic = new Dictionary<int, List<Vector3>>();
    public Dictionary<int, List<Vector3>> BarrierRotateDic = new Dictionary<int, List<Vector3>>();

    /// <summary>
    /// The last item ID unlocked by BackHomeCheckAch; -1 until something unlocks.
    /// </summary>
    public int UnLockItemID = -1;

    /// <summary>
    /// A single object that GetBarrierOrientedPoint fills and returns on every call.
    /// </summary>
    private OrientedPoint tempOrientedPoint = new OrientedPoint();
    void Awake() {
        // Set in Awake, which runs before GameManager.Start calls ReadConfigs through this
        // instance.
        Instance = this;
    }

    /// <summary>
    /// ReadPlayerConfig must come first, because ReadShopConfig parses playerData's item strings
    /// and checks unlocks against its scores.
    /// </summary>
    public void ReadConfigs() {
        ReadPlayerConfig();
        ReadShopConfig();
        ReadLanguageConfig();
        ReadLevelConfig();
        ReadBarrierPosConfig();
    }

    private void ReadBarrierPosConfig() {
        // Only children that carry a CurvySpline are collected, in child order.
        AllCurvyList.Clear();
        for (int i = 0; i < RoadParenTransform.childCount; i++) {
            CurvySpline _CurvySpline = RoadParenTransform.GetChild(i).GetComponent<CurvySpline>();
            if (_CurvySpline) {
                AllCurvyList.Add(_CurvySpline);
            }
        }

        for (int i = 0; i < AllCurvyList.Count; i++) {
            TextAsset _TextAsset = Resources.Load(string.Format("Config/Road/{0}_Pos", AllCurvyList[i].name)) as TextAsset;
            // A missing file returns from the whole method. The remaining splines,
            // ReadBarrierRotateConfig and the ChangeRoadType call it makes are all skipped.
            if (_TextAsset == null) {
                return;
            }

            // The format is "x,y,z_x,y,z_". Empty entries are dropped, so a trailing underscore is
            // harmless. The numbers are read in the invariant culture that GMTools writes them in.
            string[] StrArray = _TextAsset.text.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            int length = StrArray.Length;
            List<Vector3> _Vector3List = new List<Vector3>(length);
            for (int k = 0; k < length; k++) {
                // Each entry needs at least three comma-separated numbers; for example "1.5,0,-2"
                // gives (1.5, 0, -2).
                string[] DataArray = StrArray[k].Split(',');
                float x = float.Parse(DataArray[0], CultureInfo.InvariantCulture);
                float y = float.Parse(DataArray[1], CultureInfo.InvariantCulture);
                float z = float.Parse(DataArray[2], CultureInfo.InvariantCulture);
                _Vector3List.Add(new Vector3(x, y, z));
            }
            // The spline name must parse as an int. Dictionary.Add throws if that ID is already
            // present, for example when ReadConfigs runs a second time, because these dictionaries
            // are never cleared.
            int ID = int.Parse(AllCurvyList[i].name);
            BarrierPosDic.Add(ID, _Vector3List);
        }
        ReadBarrierRotateConfig();
    }

    private void ReadBarrierRotateConfig() {
        for (int i = 0; i < AllCurvyList.Count; i++) {
            // Same format and keying as the position files. Entry k holds the Euler angles for
            // position k.
            TextAsset _TextAsset = Resources.Load(string.Format("Config/Road/{0}_Rotate", AllCurvyList[i].name)) as TextAsset;
            if (_TextAsset == null) {
                return;
            }
            string[] StrArray = _TextAsset.text.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            int length = StrArray.Length;
            List<Vector3> _Vector3List = new List<Vector3>(length);
            for (int k = 0; k < length; k++) {
                string[] DataArray = StrArray[k].Split(',');
                float x = float.Parse(DataArray[0], CultureInfo.InvariantCulture);
                float y = float.Parse(DataArray[1], CultureInfo.InvariantCulture);
                float z = float.Parse(DataArray[2], CultureInfo.InvariantCulture);
                _Vector3List.Add(new Vector3(x, y, z));
            }
            int ID = int.Parse(AllCurvyList[i].name);
            BarrierRotateDic.Add(ID, _Vector3List);
        }

        // Reached only after every spline's rotation file has loaded.
        RoadController.Instance.ChangeRoadType();
        // Releases the TextAssets loaded above, which nothing references any longer.
        Resources.UnloadUnusedAssets();
    }


    private void ReadPlayerConfig() {
        // Starts from the bundled defaults, so a first run or a version mismatch leaves those
        // defaults in place.
        SetPlayerDataConfig();
        if (PlayerPrefs.HasKey("ProjectVersion")) {
            int ProjectVersion = PlayerPrefs.GetInt("ProjectVersion");
            // Saved data from a different ProjectVersion is erased rather than loaded.
            if (ProjectVersion != this.playerData.ProjectVersion) {
                PlayerPrefs.DeleteAll();
            } else {  
                // The saved level goes into both the live level and RecordPlayerOrgLevel.
                RecordPlayerOrgLevel = playerData.CurLevel= PlayerPrefs.GetInt("CurLevel");   
                this.playerData.PlayerCurCarID = PlayerPrefs.GetInt("PlayerCurCarID");
                this.playerData.PlayerCurRoadID = PlayerPrefs.GetInt("PlayerCurRoadID");

                this.playerData.PlayerLastLoginTime = PlayerPrefs.GetString("PlayerLastLoginTime");
                this.playerData.PlayerLoginDays = PlayerPrefs.GetInt("PlayerLoginDays");
                this.playerData.PlayerHaveItem = PlayerPrefs.GetString("PlayerHaveItem");
                this.playerData.PlayerNeedCheckItem = PlayerPrefs.GetString("PlayerNeedCheckItem");
                this.playerData.PlayerComboScore = PlayerPrefs.GetInt("PlayerComboScore");
                this.playerData.PlayerRedBallScore = PlayerPrefs.GetInt("PlayerRedBallScore");
                this.playerData.PlayerBuleBallScore = PlayerPrefs.GetInt("PlayerBuleBallScore");
                this.playerData.PlayerAchieve = PlayerPrefs.GetInt("PlayerAchieve");
                this.playerData.ProjectVersion = PlayerPrefs.GetInt("ProjectVersion");

                int PresentMonth = DateTime.Now.Month;
                int PresentDay = DateTime.Now.Day;
                // Stored as "month_day". If the last login was "3_14" and today is March 15, the
                // day count goes up by one and "3_15" is stored. A second load on the same day
                // changes nothing.
                string[] MonthAndDayArray = this.playerData.PlayerLastLoginTime.Split('_');
                int LastMonth = int.Parse(MonthAndDayArray[0]);
                int LastDay = int.Parse(MonthAndDayArray[1]);
                if (LastDay != PresentDay || LastMonth != PresentMonth) {
                    this.playerData.PlayerLoginDays++;
                    this.playerData.PlayerLastLoginTime = string.Format("{0}_{1}", PresentMonth, PresentDay);
                }
            }
        }

    }

    /// <summary>
    /// Checks for unlocks, then saves, so any item just unlocked is stored at once.
    /// </summary>
    private void UpdataPlayerCheckList() {
        CheckIsHaveNewAch();
        SavePlayerConfig();
    }

    private void SetPlayerDataConfig() {
        ConfigReadPath = "Config/CarPlayer";
        TextAsset _TextAsset = Resources.Load(ConfigReadPath) as TextAsset;   
        // Defaults come from the bundled JSON, which LitJson deserialises into a new PlayerData.
        this.playerData = JsonMapper.ToObject<PlayerData>(_TextAsset.text);

        int PresentMonth = DateTime.Now.Month;
        int PresentDay = DateTime.Now.Day;
        // Today's "month_day" is stamped in, so a fresh profile saves today as its last login.
        this.playerData.PlayerLastLoginTime = string.Format("{0}_{1}", PresentMonth, PresentDay);
        // An empty owned list becomes "1_", which grants item 1 by default.
        if (string.IsNullOrEmpty(this.playerData.PlayerHaveItem))
            this.playerData.PlayerHaveItem = "1_";
    }

    /// <summary>
    /// Rebuilds the strings from the lists; for example [1, 4, 7] gives "1_4_7_".
    /// RemoveEmptyEntries drops the trailing underscore again when the string is read back.
    /// </summary>
    public void SavePlayerConfig() {
        playerData.PlayerHaveItem = string.Empty;
        for (int i = 0; i < PlayerHaveItemList.Count; i++) {
            playerData.PlayerHaveItem = string.Format("{0}{1}_", this.playerData.PlayerHaveItem, PlayerHaveItemList[i]);
        }

        playerData.PlayerNeedCheckItem = string.Empty;
        for (int i = 0; i < PlayerNeedCheckList.Count; i++) {
            playerData.PlayerNeedCheckItem = string.Format("{0}{1}_", this.playerData.PlayerNeedCheckItem, PlayerNeedCheckList[i]);
        }

        // The best score is raised only when a PlayerController exists and its current score beats
        // the stored one.
        if (PlayerController.Instance && PlayerController.Instance.CurPlayerScore > playerData.PlayerAchieve) {
            playerData.PlayerAchieve = PlayerController.Instance.CurPlayerScore;
        }
           
        PlayerPrefs.SetInt("CurLevel", this.playerData.CurLevel);
        PlayerPrefs.SetInt("PlayerCurCarID", this.playerData.PlayerCurCarID);
        PlayerPrefs.SetInt("PlayerCurRoadID", this.playerData.PlayerCurRoadID);

        PlayerPrefs.SetString("PlayerLastLoginTime", this.playerData.PlayerLastLoginTime);
        PlayerPrefs.SetInt("PlayerLoginDays", this.playerData.PlayerLoginDays);
        PlayerPrefs.SetString("PlayerHaveItem", this.playerData.PlayerHaveItem);
        PlayerPrefs.SetString("PlayerNeedCheckItem", this.playerData.PlayerNeedCheckItem);
        PlayerPrefs.SetInt("PlayerComboScore", this.playerData.PlayerComboScore);
        PlayerPrefs.SetInt("PlayerRedBallScore", this.playerData.PlayerRedBallScore);
        PlayerPrefs.SetInt("PlayerBuleBallScore", this.playerData.PlayerBuleBallScore);
        PlayerPrefs.SetInt("PlayerAchieve", this.playerData.PlayerAchieve);
        PlayerPrefs.SetInt("ProjectVersion", this.playerData.ProjectVersion);
        PlayerPrefs.Save();
    }

    private void ReadShopConfig() {
        ConfigReadPath = "Config/CarShop";
        TextAsset _TextAsset = Resources.Load(ConfigReadPath) as TextAsset;
        // A missing or empty shop asset leaves ShopConfigArray unset and skips item parsing and
        // unlock checks.
        if (_TextAsset != null && !string.IsNullOrEmpty(_TextAsset.text)) {
            ShopConfigArray = JsonMapper.ToObject<ShopData[]>(_TextAsset.text);
            // Both saved lists are loaded before the unlock check, so BackHomeCheckAch sees the
            // items the player already has and does not add them again.
            ReadPlayerHaveItem();
            ReadPlayerCheckList();

            UpdataPlayerCheckList();
        }
    }

    private void ReadLanguageConfig() {
        ConfigReadPath = "Config/CarLanguage";
        TextAsset _TextAsset = Resources.Load(ConfigReadPath) as TextAsset;
        if (_TextAsset != null && !string.IsNullOrEmpty(_TextAsset.text)) {
            LanguageConfigArray = JsonMapper.ToObject<LanguageData[]>(_TextAsset.text);
        }
    }

    private void ReadLevelConfig() {
        ConfigReadPath = "Config/CarLevel";
        TextAsset _TextAsset = Resources.Load(ConfigReadPath) as TextAsset;
        if (_TextAsset != null && !string.IsNullOrEmpty(_TextAsset.text)) {
            LevelConfig[] LevelConfigArray = JsonMapper.ToObject<LevelConfig[]>(_TextAsset.text);
            int len = LevelConfigArray.Length;
            LevelDataArray = new LevelData[len];
            for (int i = 0; i < len; i++) {
                LevelData _LD = new LevelData();
                _LD._LevefConfig = LevelConfigArray[i];

                // "3_5_12_" becomes [3, 5, 12]. Each part must fit in a ushort (0 to 65535), or
                // Parse throws.
                string[] LDArray = _LD._LevefConfig.BarrierStr.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                _LD.BarrierArray = new ushort[LDArray.Length];
                for (int k = 0; k < LDArray.Length; k++) {
                    _LD.BarrierArray[k] = ushort.Parse(LDArray[k]);
                }
                LevelDataArray[i] = _LD;
            }
            // Only the temporary array is cleared; each LevelData still holds its own reference to
            // its config.
            Array.Clear(LevelConfigArray, 0, len);
            LevelConfigArray = null;
        }
    }

    /// <summary>
    /// Counts shop entries of Type 1. IsCarID_RoadID compares item IDs against this count.
    /// </summary>
    public int GetCarCount() {
        int count = 0;
        for (int i = 0; i < ShopConfigArray.Length; i++) {
            if (ShopConfigArray[i].Type == 1)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Counts shop entries of Type 2.
    /// </summary>
    public int GetRoadCount() {
        int count = 0;
        for (int i = 0; i < ShopConfigArray.Length; i++) {
            if (ShopConfigArray[i].Type == 2)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Returns the first entry with a matching ID, or null if there is none.
    /// </summary>
    public ShopData GetShopDataByID(int id) {
        for (int i = 0; i < ShopConfigArray.Length; i++) {
            if (ShopConfigArray[i].ID == id) {
                return ShopConfigArray[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the text in GameManager's current language from the first row with this ID. An
    /// unknown ID gives an empty string.
    /// </summary>
    public string GetDiffLanguByID(int ID) {
        for (int i = 0; i < LanguageConfigArray.Length; i++) {
            if (ID == LanguageConfigArray[i].ID) {
                switch (GameManager.Instance._Language) {
                    case Language.CN:
                        return LanguageConfigArray[i].CN;
                    case Language.TCN:
                        return LanguageConfigArray[i].TCN;
                    case Language.ENG:
                        return LanguageConfigArray[i].ENG;
                    case Language.Korean:
                        return LanguageConfigArray[i].Korean;
                    case Language.JP:
                        return LanguageConfigArray[i].JP;
                }
            }
        }
        return string.Empty;
    }

    public void ReadPlayerCheckList() {
        // After trimming, a lone "_" counts as empty. IDs already in the list are skipped, so
        // repeated calls only add.
        string Str = playerData.PlayerNeedCheckItem.Trim();
        if (string.IsNullOrEmpty(Str) || Str.Equals("_"))
            return;
        string[] ItemIDArray = Str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        if (ItemIDArray.Length > 0) {
            for (int i = 0; i < ItemIDArray.Length; i++) {
                int ItemID = int.Parse(ItemIDArray[i]);
                if (!PlayerNeedCheckList.Contains(ItemID))
                    PlayerNeedCheckList.Add(ItemID);
            }
        }
    }

    public void ReadPlayerHaveItem() {
        // An empty owned string leaves the list as it is. Duplicate IDs are added only once.
        string Str = playerData.PlayerHaveItem.Trim();
        if (string.IsNullOrEmpty(Str))
            return;
        string[] ItemIDArray = Str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < ItemIDArray.Length; i++) {
            int ItemID = int.Parse(ItemIDArray[i]);
            if (!PlayerHaveItemList.Contains(ItemID))
                PlayerHaveItemList.Add(ItemID);
        }

    }

    /// <summary>
    /// Runs each shop item through CheckCondition with use type 0, which unlocks any item whose
    /// condition is now met.
    /// </summary>
    public void CheckIsHaveNewAch() {
        for (int i = 0; i < ShopConfigArray.Length; i++) {
            CheckCondition(ShopConfigArray[i].GouMaiType, ShopConfigArray[i].GouMaiCondition, 0, ShopConfigArray[i].ID);
        }
    }

    /// <summary>
    /// PurchaseType picks the stat to compare: 1 level, 2 score, 3 blue ball, 4 red ball, 5 combo,
    /// 6 login days; any other value does nothing. UseType 0 unlocks through BackHomeCheckAch, and
    /// any other value asks the shop drag view. For type 2, unlocking uses the current run score
    /// while the shop uses the best score, PlayerAchieve.
    /// </summary>
    public void CheckCondition(int PurchaseType, int PurchaseCondition, int UseType = 0, int ID = 0) {
        switch (PurchaseType) {
            case 1:
                if (UseType == 0) {
                    BackHomeCheckAch(playerData.CurLevel, PurchaseCondition, ID);     
                } else {                    
                    UI_ShopView.Instance.uiCarShopDrag.IsHaveEnoughAch(playerData.CurLevel, PurchaseCondition);
                }
                break;
            case 2:
                if (UseType == 0) {
                    // Without a PlayerController the score check is skipped.
                    if(PlayerController.Instance)
                        BackHomeCheckAch(PlayerController.Instance.CurPlayerScore, PurchaseCondition, ID);  
                } else {
                    UI_ShopView.Instance.uiCarShopDrag.IsHaveEnoughAch(playerData.PlayerAchieve, PurchaseCondition);
                }
                break;
            case 3:
                if (UseType == 0) {
                    BackHomeCheckAch(playerData.PlayerBuleBallScore, PurchaseCondition, ID);  
                } else {                     
                    UI_ShopView.Instance.uiCarShopDrag.IsHaveEnoughAch(playerData.PlayerBuleBallScore, PurchaseCondition);
                }
                break;
            case 4:
                if (UseType == 0) {
                    BackHomeCheckAch(DataManager.Instance.playerData.PlayerRedBallScore, PurchaseCondition, ID); 
                } else {                    
                    UI_ShopView.Instance.uiCarShopDrag.IsHaveEnoughAch(playerData.PlayerRedBallScore, PurchaseCondition);
                }
                break;
            case 5:
                if (UseType == 0) {
                    BackHomeCheckAch(playerData.PlayerComboScore, PurchaseCondition, ID);    
                } else {                   
                    UI_ShopView.Instance.uiCarShopDrag.IsHaveEnoughAch(playerData.PlayerComboScore, PurchaseCondition);
                }
                break;
            case 6:       
                if (UseType == 0) {
                    BackHomeCheckAch(playerData.PlayerLoginDays, PurchaseCondition, ID);    
                } else {                    
                    UI_ShopView.Instance.uiCarShopDrag.IsHaveEnoughAch(playerData.PlayerLoginDays, PurchaseCondition);
                }
                break;
        }
    }

    /// <summary>
    /// Unlocks only when the amount reaches the need and the ID is in none of the three lists.
    /// Level 5 against a need of 5 unlocks; level 4 does not.
    /// </summary>
    private void BackHomeCheckAch(int PlayerCurAmount, int NeedAmount, int itemID) {
        if (PlayerCurAmount >= NeedAmount) {
            if (!PlayerHaveItemList.Contains(itemID) && !PlayerNeedCheckList.Contains(itemID) && !PlayNeedNoticeList.Contains(itemID)) {
                PlayerHaveItemList.Add(itemID);
                PlayerNeedCheckList.Add(itemID);
                PlayNeedNoticeList.Add(itemID);
                UnLockItemID = itemID;
            }
        }
    }

    /// <summary>
    /// True for any ID up to the Type 1 count. With 6 such entries, ID 6 gives true and ID 7 gives
    /// false; zero and negative IDs also give true.
    /// </summary>
    public bool IsCarID_RoadID(int ItemID) {
        if (ItemID < GetCarCount() + 1) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Returns null when no level has that ID.
    /// </summary>
    public LevelData GetLevelDataByID(int ID) {
        for (int i = 0; i < LevelDataArray.Length; i++) {
            if (ID == LevelDataArray[i]._LevefConfig.LevelID) {
                return LevelDataArray[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The current level's RoadType is the dictionary key and _Index is the barrier slot. A level
    /// with no data, a road type with no loaded file or an index past the end of the list throws.
    /// </summary>
    public OrientedPoint GetBarrierOrientedPoint(int _Index) {
        int Type = DataManager.Instance.GetLevelDataByID(DataManager.Instance.playerData.CurLevel)._LevefConfig.RoadType;
        tempOrientedPoint.position = DataManager.Instance.BarrierPosDic[Type][_Index];
        tempOrientedPoint.rotation.eulerAngles = DataManager.Instance.BarrierRotateDic[Type][_Index];
        return tempOrientedPoint;
    }
}
