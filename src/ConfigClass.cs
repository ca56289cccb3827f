/*
 * Plain data classes that DataManager fills from JSON: language rows, level settings, per-level
 * barrier data, saved player progress and shop items.
 */
using FluffyUnderware.Curvy;

public class LanguageData {
    public int ID;
    public string CN;
    public string TCN;
    public string ENG;
    public string Korean;
    public string JP;

}

public class LevelConfig {
    public ushort LevelID;
    public float Speed;
    public double StartPotion;
    public string BGStartColor;
    public string BGEndColor;
    /// <summary>
    /// DataManager uses RoadType as the key into its barrier position and rotation dictionaries.
    /// </summary>
    public int RoadType;
    public string ProgramColor;
    /// <summary>
    /// An underscore-separated list of numbers that DataManager parses into LevelData.BarrierArray.
    /// </summary>
    public string BarrierStr;
}

public class LevelData {
    public LevelConfig _LevefConfig = new LevelConfig();
    public ushort[] BarrierArray;
}

public class PlayerData {
    public int CurLevel;
    public int PlayerCurCarID;
    public int PlayerCurRoadID;

    public string PlayerLastLoginTime;
    public int PlayerLoginDays;
    /// <summary>
    /// Owned and unchecked item IDs, stored as strings such as "1_4_7_".
    /// </summary>
    public string PlayerHaveItem;
    public string PlayerNeedCheckItem;
    public int PlayerComboScore;
    public int PlayerRedBallScore;
    public int PlayerBuleBallScore;
    public int PlayerAchieve;


    /// <summary>
    /// Compared with the saved PlayerPrefs value; any difference makes DataManager wipe the saved
    /// progress.
    /// </summary>
    public int ProjectVersion;
}

public class ShopData {
    public short ID;
    public int Type;
    public string ModelPath;
    public string EffectPath;
    public string CarSound;
    public int Desc;
    public int GouMaiType;
    public int GouMaiCondition;
}
