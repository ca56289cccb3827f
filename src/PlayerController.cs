/*
 * Drives one player's run along a spline track: it builds the chosen car, places the start
 * markers, spawns pooled barrier rows from the current level's data, recycles them as the car
 * passes, and handles the win, loss, revive, pause and guide screens. Level data loaded by
 * SetPlayerPostion feeds the start-line coroutine, the barrier spawners and the pass handler, so
 * it has to be loaded before those run. Ten barriers are spawned at the start, then up to five
 * more each time the player has passed five, and every pooled copy is restored to the prefab's
 * layout before its slots are configured. Shared state such as the pass counter, combo level and
 * revive flags is cleared by two reset methods: a per-attempt one and a wider one used when
 * returning home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.UI;

public enum PlayerSide{
    Left,
    Right
}

public enum PlayerColor{
    Red,
    Blue
}

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The spawned car model; InstantiateCar destroys the previous one before creating a new one,
    /// and ResetPlayer and ReviveView_Yes reactivate it.
    /// </summary>
    [HideInInspector]
    public GameObject PlayerCar;
    [HideInInspector]
    public GameObject Guid1;
    public GameObject Guid2;
    public GameObject Guid3;
    public Transform BarrierPrefabTrans;
    /// <summary>
    /// Local positions of the prefab's children except the last two, captured once in Awake;
    /// InitPoolPrefabs copies them back onto each pooled barrier so children moved by swap tweens
    /// start from the original layout again.
    /// </summary>
    private Vector3[] BarrierPrefabChildTransLocalPos;
    private GameObject barrierGameObject;
    private SpawnPool barrierSpawnPool;
    public PlayerSide _PlayerSide;
    public PlayerColor _PlayerColor;
    private PlayerMove playerMove;
    private CarController _carController;
    private LevelData _LevelData;
    /// <summary>
    /// SetStartLine divides this distance by the path length to place the start-line marker ahead
    /// of the start position.
    /// </summary>
    [Header("开始线的距离")]
    public float StartLineLenth;
    /// <summary>
    /// Awake raises this to at least StartLineLenth.
    /// </summary>
    [Header("汽车到第一个障碍物的距离")]
    public float BufferLenth;
    private Transform barrierParent;
    private Transform barrierGoTransform;
    //miss红色粒子
    public ParticleSystem CarRedChildPar_1;
    //miss蓝色粒子
    public ParticleSystem CarBlueChildPar_1;
    //score红色粒子
    private ParticleSystem CarRedChildPar_2;
    //score蓝色粒子
    private ParticleSystem CarBlueChildPar_2;
    /// <summary>
    /// Module handles cached in Awake; in Unity these structs write through to their particle
    /// systems, so UpdateCarPar changes the effect by setting properties on these cached copies.
    /// </summary>
    private ParticleSystem.EmissionModule CarRedParModule_1;
    private ParticleSystem.EmissionModule CarBlueParModule_1;
    private ParticleSystem.MainModule CarRedParModule_2;
    private ParticleSystem.MainModule CarBlueParModule_2;
    /// <summary>
    /// Z offset applied to both car particle holders by SetCarParPos when the player is reset.
    /// </summary>
    [HideInInspector]
    public float CarParStartPosZ = -1.5f;
    [HideInInspector]
    public float CarParMovePosZ = -0.5f;

    /// <summary>
    /// Index of the furthest barrier spawned so far; SpawnBarrier continues from the next index.
    /// </summary>
    private int CurLveBarrierIndex = 0;
    /// <summary>
    /// Children of the barrier currently being configured, filled just before each SetBarrierState
    /// call, which picks slot objects out of it by index.
    /// </summary>
    private GameObject[] BarrierChildArry;
    public GameObject FinalStage;
    /// <summary>
    /// Number of barriers created by FirstTimeSpawnBarrier; ReSpawnCount is both the batch size of
    /// SpawnBarrier and the pass interval that triggers it.
    /// </summary>
    private int SpawnCount = 10;
    private int ReSpawnCount = 5;
    /// <summary>
    /// Spawned barrier transforms indexed by barrier number, reallocated to the level's length by
    /// FirstTimeSpawnBarrier; DeSpawnGO reads ahead in it for the marker and special-move triggers.
    /// </summary>
    public Transform[] AllBarrierTrans;
    [HideInInspector]
    public int CurLevelLenth = 0;
    // 当前玩家组合等级
    [HideInInspector]
    public int CurPlayerComboLevel = 1;//初始组合等级为1
                                       //玩家分数
    [HideInInspector]
    public int CurPlayerScore = 1;//为倍数

    /// <summary>
    /// Set in Awake, so the last PlayerController to wake is the one other classes reach.
    /// </summary>
    public static PlayerController Instance;
    /// <summary>
    /// Fetched lazily from this GameObject; the "if (this)" test uses Unity's destroyed-object
    /// check, so after destruction the getter returns null instead of calling GetComponent.
    /// </summary>
    public PlayerMove _PlayerMove
    {
        get
        {
            if (playerMove == null)
            {
                if (this)
                {
                    playerMove = this.GetComponent<PlayerMove>();
                }
            }
            return playerMove;
        }
        set
        {
            playerMove = value;
        }

    }
    /// <summary>
    /// Found on the first child of this object's first child; the car model is parented under it.
    /// </summary>
    public CarController _CarController
    {
        get
        {
            if (_carController == null)
            {
                _carController = transform.GetChild(0).GetChild(0).GetComponent<CarController>();
            }
            return _carController;
        }
        set
        {
            _carController = value;
        }
    }
    /// <summary>
    /// Loaded from Resources on first use and cached; the pool spawns instances of this asset.
    /// </summary>
    private GameObject BarrierPrefab
    {
        get
        {
            if (barrierGameObject == null)
            {
                barrierGameObject = Resources.Load("Model/BarrierPrefabs/Barrier") as GameObject;
            }
            return barrierGameObject;
        }
    }
    /// <summary>
    /// Looked up by scene object name once and cached; GameObject.Find returns null when no active
    /// object has that name, which would make the GetComponent call here throw.
    /// </summary>
    private Transform BarrierParent
    {
        get
        {
            if (barrierParent == null)
            {
                barrierParent = GameObject.Find("BarrierParent").GetComponent<Transform>();
            }
            return barrierParent;
        }
    }
    /// <summary>
    /// Taken from the PoolManager by the pool name "Barrier" on first access; the setter lets
    /// another pool be supplied.
    /// </summary>
    [HideInInspector]
    public SpawnPool BarrierPool
    {
        get
        {
            if (barrierSpawnPool == null)
            {
                barrierSpawnPool = PoolManager.Pools["Barrier"];
            }
            return barrierSpawnPool;
        }

        set
        {
            barrierSpawnPool = value;
        }
    }

    /// <summary>
    /// Copies the prefab's child layout and sets up the particle handles, so the saved positions
    /// exist before InitPoolPrefabs is first called by the spawners.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // Keeps the buffer to the first barrier no shorter than the distance to the start line.
        if (BufferLenth < StartLineLenth)
        {
            BufferLenth = StartLineLenth;
        }
        BarrierChildCount = BarrierPrefabTrans.childCount;
        // The last two children are not positioned slots: InitPoolPrefabs reads child 11 for the
        // barrier's BarrierID and child 12 for the progress markers.
        int BarrierChildCount_subTwo = BarrierChildCount - 2;
        BarrierPrefabChildTransLocalPos = new Vector3[BarrierChildCount_subTwo];
        for (int i = 0; i < BarrierChildCount_subTwo; i++)
        {
            BarrierPrefabChildTransLocalPos[i] = BarrierPrefabTrans.GetChild(i).localPosition;
        }
        BarrierChildArry = new GameObject[BarrierChildCount];

        CarRedParModule_1 = CarRedChildPar_1.emission;
        CarBlueParModule_1 = CarBlueChildPar_1.emission;
        // The score particle system is the first child of each miss particle system, and only its
        // main module is kept.
        CarRedChildPar_2 = CarRedChildPar_1.transform.GetChild(0).GetComponent<ParticleSystem>();

        CarBlueChildPar_2 = CarBlueChildPar_1.transform.GetChild(0).GetComponent<ParticleSystem>();
        CarRedParModule_2 = CarRedChildPar_2.main;
        CarBlueParModule_2 = CarBlueChildPar_2.main;
    }

    /// <summary>
    /// Stops the start-line, scale, swap and road-state coroutines that this component started,
    /// once it is disabled.
    /// </summary>
    private void OnDisable()
    {
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Fills the text of the second and third guide panels from DataManager.GetDiffLanguByID.
    /// </summary>
    private void Start()
    {
        Guid2.transform.GetChild(0).GetComponent<Text>().text = DataManager.Instance.GetDiffLanguByID(16);
        Guid3.transform.GetChild(0).GetComponent<Text>().text = DataManager.Instance.GetDiffLanguByID(15);
    }

    /// <summary>
    /// Initializes the player when the game starts.
    /// </summary>
    public void InitPlayer()
    {
        // Building the car also loads the level data through SetPlayerPostion; the start line and
        // FirstTimeSpawnBarrier both read that data, so this order matters.
        InstantiateCar(DataManager.Instance.playerData.PlayerCurCarID);
        SetStartLinePos();
        // When GMTools exists and reports IsGMRun, no barriers are spawned here.
        if (GMTools.Instacne && GMTools.Instacne.IsGMRun)
        { }
        else
        {
            FirstTimeSpawnBarrier();
        }
    }

    /// <summary>
    /// Instantiates the car.
    /// </summary>
    /// <param name="CarID">Car I.</param>
    public void InstantiateCar(int CarID)
    {
        // -1 selects the car currently saved in player data.
        if (CarID == -1)
        {
            CarID = DataManager.Instance.playerData.PlayerCurCarID;
        }
        // Destroying the old model first leaves only one car under the controller.
        if (this.PlayerCar != null)
        {
            Destroy(this.PlayerCar);
        }
        // The shop entry for the ID gives the Resources path of the model.
        var shopData = DataManager.Instance.GetShopDataByID(CarID);
        var obj = Resources.Load(shopData.ModelPath) as GameObject;
        PlayerCar = Instantiate(obj);
        // Parenting and then resetting local position, scale and rotation makes the model sit
        // exactly on the controller regardless of the prefab's own transform.
        PlayerCar.transform.SetParent(_CarController.transform);
        PlayerCar.transform.localPosition = Vector3.zero;
        PlayerCar.transform.localScale = Vector3.one;
        PlayerCar.transform.localRotation = Quaternion.identity;

        //根据当前玩家选择的车辆 设置车子的位置和速度
        SetPlayerPostion();
        //根据设置的车辆颜色 设置车子的颜色
        UpdatePlayerCarColor();
    }

    /// <summary>
    /// Sets the player postion Form DataManager.
    /// </summary>
    public void SetPlayerPostion()
    {
        // Caches the current level's data in _LevelData, which the start line, barrier spawning
        // and the pass handler all read later.
        _LevelData = DataManager.Instance.GetLevelDataByID(DataManager.Instance.playerData.CurLevel);
        _PlayerMove.InitialPosition = (float)_LevelData._LevefConfig.StartPotion;
        _PlayerMove.Speed = _LevelData._LevefConfig.Speed;
        // Prepare runs after both values are set so PlayerMove starts from the new position and
        // speed.
        _PlayerMove.Prepare();
    }
    /// <summary>
    /// Updates the player car color.
    /// </summary>
    public void UpdatePlayerCarColor()
    {
        // Writes the "_texture" property of the car's material; in Unity, reading
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the asset keep their texture.
        switch (_PlayerColor)
        {
            case PlayerColor.Red:
                PlayerCar.GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.CarRedTexture);
                UpdateCarParColor(PlayerColor.Red);
                break;
            case PlayerColor.Blue:
                PlayerCar.GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.CarBlueTexture);
                UpdateCarParColor(PlayerColor.Blue);
                break;
            default:
                break;
        }
        // The combo effect is reapplied so the newly shown color's particles match
        // CurPlayerComboLevel.
        UpdateCarPar(CurPlayerComboLevel);
    }

    /// <summary>
    /// Sets the start pos. 获取sk 起始位置
    /// </summary>
    private void SetStartLinePos()
    {
        // The spline is assigned before the coroutine starts, because the coroutine waits for the
        // path to report a length.
        _PlayerMove.Spline = RoadController.Instance.CurUseCurvySpline;
        StartCoroutine(SetStartLine());
    }

    /// <summary>
    /// Runs across frames: it waits until PlayerMove has a positive length, so the divisions below
    /// never divide by zero.
    /// </summary>
    private IEnumerator SetStartLine()
    {
        yield return new WaitUntil(() => _PlayerMove.Length > 0);
        // StartLineLenth is divided by the path length to get the same units as StartPotion; for
        // example StartLineLenth 20 on a path of length 1000 with StartPotion 0.05 gives 0.07.
        var oriented = _PlayerMove.GetOrientedPoint(StartLineLenth / _PlayerMove.Length + (float)_LevelData._LevefConfig.StartPotion);
        StartLineGO.transform.position = oriented.position;
        StartLineGO.transform.rotation = oriented.rotation;
        // With zero offset this point is the player's start position itself.
        var orientedQ = _PlayerMove.GetOrientedPoint(0 / _PlayerMove.Length + (float)_LevelData._LevefConfig.StartPotion);
        StartQ.transform.position = orientedQ.position;
        StartQ.transform.rotation = orientedQ.rotation;
        // The markers are only activated once placed, so they never show at stale positions.
        StartLineGO.SetActive(true);
        StartQ.SetActive(true);
    }

    #region 障碍物生成

    /// <summary>
    /// 格式化预制体 保持每次生成同一个预制体
    /// </summary>
    /// <param name="trans"></param>
    private void InitPoolPrefabs(Transform trans)
    {
        // Pooled instances keep changes from their previous use, so every slot child is moved back
        // to its saved position, returned to full scale and hidden before SetBarrierState shows
        // the chosen ones.
        int childCount_subTwo = trans.childCount - 2;
        for (int i = 0; i < childCount_subTwo; i++)
        {
            trans.GetChild(i).localPosition = BarrierPrefabChildTransLocalPos[i];
            trans.GetChild(i).localScale = Vector3.one;
            trans.GetChild(i).gameObject.SetActive(false);
        }
        // Child 11 holds the barrier's BarrierID; its list of specially moving children is emptied
        // so indices from a previous use are not animated again.
        var BarrierComp = trans.GetChild(11).GetComponent<BarrierID>();
        if (BarrierComp)
        {
            BarrierComp.SpecChildIndexArray.Clear();
        }
        // Child 12 holds the progress markers; all are hidden here, and DeSpawnGO turns one on
        // when a threshold is reached.
        var tempTrans = trans.GetChild(12);
        for (int i = 0; i < tempTrans.childCount; i++)
        {
            tempTrans.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns the next batch after the furthest barrier so far. With CurLveBarrierIndex 9 and
    /// ReSpawnCount 5, allSpawnCount is 15 and barriers 10 to 14 are created.
    /// </summary>
    private void SpawnBarrier()
    {
        OrientedPoint oriented;
        int allSpawnCount = CurLveBarrierIndex + ReSpawnCount + 1;
        bool finalSet = false;
        for (int i = CurLveBarrierIndex + 1; i < allSpawnCount; i++)
        {
            // Past the end of the level the final stage is placed at the first missing index and
            // the method stops; for a level of 12 barriers starting from index 9, barriers 10 and
            // 11 are spawned and the final stage goes to point 12.
            if (i >= AllBarrierTrans.Length)
            {
                if (!finalSet)
                {
                    SetFinalStage(i);
                    finalSet = true;
                }
                return;
            }
            else
            {
                oriented = DataManager.Instance.GetBarrierOrientedPoint(i);
                // Spawned under BarrierParent, then reset and posed at the oriented point that
                // DataManager gives for index i.
                barrierGoTransform = BarrierPool.Spawn(BarrierPrefab, BarrierParent);
                InitPoolPrefabs(barrierGoTransform);
                barrierGoTransform.position = oriented.position;
                barrierGoTransform.rotation = oriented.rotation;
                barrierGoTransform.localScale = Vector3.one;
                var comBarrierId = barrierGoTransform.GetChild(11).GetComponent<BarrierID>();
                comBarrierId.BarrierIndex = i;
                // Updated for each spawned barrier so the next batch continues from here.
                CurLveBarrierIndex = i;
                AllBarrierTrans[i] = barrierGoTransform;
                // Each entry of BarrierArray packs three decimal digits: hundreds pick the left
                // slot, tens the right slot, units the special movement. For example 357 gives
                // left 3, right 5 and movement 7.
                var tempInd = _LevelData.BarrierArray[i];
                //1 是中间道 2 是左边道 3 是右边道 4 中左右
                //leftNum=左边si
                int leftNum = tempInd / 100;
                //middleNum=中间si
                int rightNum = tempInd / 10 % 10;
                //(6,7,8) 是 （红组合 蓝组合 灰色ball）
                //rightNum=右边si
                int spNum = tempInd % 10;
                if (barrierGoTransform)
                {
                    int childCount = barrierGoTransform.childCount;
                    // The array is rebuilt from the actual child count, so SetBarrierState can
                    // reach every child index it uses.
                    BarrierChildArry = new GameObject[childCount];
                    for (int j = 0; j < childCount; j++)
                    {
                        BarrierChildArry[j] = barrierGoTransform.GetChild(j).gameObject;
                    }
                    SetBarrierState(leftNum, rightNum, spNum, comBarrierId);
                }
            }
        }
    }

    /// <summary>
    /// Starts a run: sizes AllBarrierTrans to the level's barrier count and spawns barriers 0 to
    /// SpawnCount - 1, leaving CurLveBarrierIndex at the last one so SpawnBarrier continues after
    /// it. _LevelData must already be loaded by SetPlayerPostion.
    /// </summary>
    public void FirstTimeSpawnBarrier()
    {
        CurLevelLenth = _LevelData.BarrierArray.Length;
        AllBarrierTrans = new Transform[CurLevelLenth];
        OrientedPoint oriented;
        Transform tempGO = null;
        for (int i = 0; i < SpawnCount; i++)
        {
            oriented = DataManager.Instance.GetBarrierOrientedPoint(i);
            tempGO = BarrierPool.Spawn(BarrierPrefab, BarrierParent);
            InitPoolPrefabs(tempGO);
            tempGO.position = oriented.position;
            tempGO.rotation = oriented.rotation;
            var barrierCom = tempGO.GetChild(11).GetComponent<BarrierID>();
            if (barrierCom.SpecChildIndexArray.Count > 0)
            {
                barrierCom.SpecChildIndexArray.Clear();
            }
            barrierCom.BarrierIndex = i; CurLveBarrierIndex = i;
            AllBarrierTrans[i] = tempGO;

            // Decoded the same way as in SpawnBarrier.
            var tempInd = _LevelData.BarrierArray[i];
            //1 是中间道 2 是左边道 3 是右边道 4 中左右
            //leftNum=左边si
            int leftNum = tempInd / 100;
            //middleNum=中间si
            int rightNum = tempInd / 10 % 10;
            //(6,7,8) 是 （红组合 蓝组合 灰色ball）
            //rightNum=右边si
            int spNum = tempInd % 10;
            if (tempGO)
            {
                // Copies children 0 to 11, all the indices SetBarrierState uses, into
                // BarrierChildArry.
                for (int j = 0; j < 12; j++)
                {
                    BarrierChildArry[j] = tempGO.GetChild(j).gameObject;
                }
                SetBarrierState(leftNum, rightNum, spNum, barrierCom);
            }
        }
    }

    /// <summary>
    /// LeftNum and RightNum choose the prefab child and type for the two slots. Code 1 leaves a
    /// slot empty, and unlisted codes also leave it empty. SpNum is passed to SetSpGO for every
    /// child that gets filled.
    /// </summary>
    private void SetBarrierState(int LeftNum, int RightNum, int SpNum, BarrierID barrierId)
    {
        // Each slot configures its child fully, registers special movement and sets the
        // BarrierType, and only at the end are both chosen children activated.
        GameObject leftTemGo = null, rightTemGo = null;

        // Codes 2 and 4 share child 0 and differ only by texture and type; 3 and 5 share child 1
        // and switch which of its two grandchildren is shown; 6 and 7 share child 4 and also turn
        // on child 8 as the matching miss object; 8 uses child 9.
        switch (LeftNum)
        {
            case 1:
                leftTemGo = null;
                break;
            case 2:
                leftTemGo = BarrierChildArry[0];
                SetSpGO(SpNum, barrierId, leftTemGo, 0);
                leftTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.CarRedTexture);
                SetBarrierID(leftTemGo, BarrierType.RedJumper);
                break;

            case 3:
                leftTemGo = BarrierChildArry[1];
                leftTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.RedBallTexture);
                leftTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                leftTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                // On level 1 the ball's second child carries a GuidBarrierID, added if missing,
                // set to 1 for the red ball and 2 for the blue one.
                if (DataManager.Instance.playerData.CurLevel == 1)
                {
                    var guidCom = leftTemGo.transform.GetChild(1).GetComponent<GuidBarrierID>();
                    if (guidCom == null)
                    {
                        guidCom = leftTemGo.transform.GetChild(1).gameObject.AddComponent<GuidBarrierID>();
                        guidCom.GuidBarrier = 1;
                    }
                    else
                    {
                        guidCom.GuidBarrier = 1;
                    }
                }
                SetSpGO(SpNum, barrierId, leftTemGo, 1);
                SetBarrierID(leftTemGo, BarrierType.RedBall);
                break;

            case 4:
                leftTemGo = BarrierChildArry[0];
                SetSpGO(SpNum, barrierId, leftTemGo, 0);
                leftTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.CarBlueTexture);
                SetBarrierID(leftTemGo, BarrierType.BlueJumper);
                break;

            case 5:
                leftTemGo = BarrierChildArry[1];
                leftTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.BlueBallTexture);
                leftTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                leftTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                SetSpGO(SpNum, barrierId, leftTemGo, 1);
                if (DataManager.Instance.playerData.CurLevel == 1)
                {
                    var guidCom = leftTemGo.transform.GetChild(1).GetComponent<GuidBarrierID>();
                    if (guidCom == null)
                    {
                        guidCom = leftTemGo.transform.GetChild(1).gameObject.AddComponent<GuidBarrierID>();
                        guidCom.GuidBarrier = 2;
                    }
                    else
                    {
                        guidCom.GuidBarrier = 2;
                    }
                }

                SetBarrierID(leftTemGo, BarrierType.BlueBall);
                break;

            case 6:
                leftTemGo = BarrierChildArry[4];
                leftTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.
                    SetTexture("_texture", GlobalController.RedComboTexture);
                leftTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                leftTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                // The miss object is activated right away, unlike the slot child, which waits for
                // the end of the method.
                SetMissGOID(BarrierChildArry[8], BarrierType.RedMiss);
                SetSpGO(SpNum, barrierId, leftTemGo, 4);
                SetBarrierID(leftTemGo, BarrierType.RedCombo);
                break;
            case 7:
                leftTemGo = BarrierChildArry[4];
                SetMissGOID(BarrierChildArry[8], BarrierType.BlueMiss);
                leftTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.
                    SetTexture("_texture", GlobalController.BlueComboTexture);
                leftTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                leftTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                SetSpGO(SpNum, barrierId, leftTemGo, 4);
                SetBarrierID(leftTemGo, BarrierType.BlueCombo);
                break;
            case 8:
                leftTemGo = BarrierChildArry[9];
                SetSpGO(SpNum, barrierId, leftTemGo, 9);
                SetBarrierID(leftTemGo, BarrierType.GrayBall);

                break;
        }
        // The right slot uses the same codes on children 2, 3, 5 (miss on 7) and 10.
        switch (RightNum)
        {
            case 1:
                rightTemGo = null;
                break;
            case 2:
                rightTemGo = BarrierChildArry[2];
                SetSpGO(SpNum, barrierId, rightTemGo, 2);
                rightTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.CarRedTexture);
                SetBarrierID(rightTemGo, BarrierType.RedJumper);
                break;
            case 3:
                rightTemGo = BarrierChildArry[3];
                rightTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.RedBallTexture);
                rightTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                rightTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                SetSpGO(SpNum, barrierId, rightTemGo, 3);
                if (DataManager.Instance.playerData.CurLevel == 1)
                {
                    var guidCom = rightTemGo.transform.GetChild(1).GetComponent<GuidBarrierID>();
                    if (guidCom == null)
                    {
                        guidCom = rightTemGo.transform.GetChild(1).gameObject.AddComponent<GuidBarrierID>();
                        guidCom.GuidBarrier = 1;
                    }
                    else
                    {
                        guidCom.GuidBarrier = 1;
                    }
                }
                SetBarrierID(rightTemGo, BarrierType.RedBall);
                break;
            case 4:
                rightTemGo = BarrierChildArry[2];
                SetSpGO(SpNum, barrierId, rightTemGo, 2);
                rightTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.CarBlueTexture);
                SetBarrierID(rightTemGo, BarrierType.BlueJumper);
                break;
            case 5:
                rightTemGo = BarrierChildArry[3];
                rightTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_texture", GlobalController.BlueBallTexture);
                rightTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                rightTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                SetSpGO(SpNum, barrierId, rightTemGo, 3);
                if (DataManager.Instance.playerData.CurLevel == 1)
                {
                    var guidCom = rightTemGo.transform.GetChild(1).GetComponent<GuidBarrierID>();
                    if (guidCom == null)
                    {
                        guidCom = rightTemGo.transform.GetChild(1).gameObject.AddComponent<GuidBarrierID>();
                        guidCom.GuidBarrier = 2;
                    }
                    else
                    {
                        guidCom.GuidBarrier = 2;
                    }
                }

                SetBarrierID(rightTemGo, BarrierType.BlueBall);
                break;
            case 6:
                rightTemGo = BarrierChildArry[5];
                rightTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.
                    SetTexture("_texture", GlobalController.RedComboTexture);
                rightTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                rightTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                SetMissGOID(BarrierChildArry[7], BarrierType.RedMiss);
                SetSpGO(SpNum, barrierId, rightTemGo, 5);
                SetBarrierID(rightTemGo, BarrierType.RedCombo);
                break;
            case 7:
                rightTemGo = BarrierChildArry[5];
                SetMissGOID(BarrierChildArry[7], BarrierType.BlueMiss);
                rightTemGo.transform.GetChild(0).GetComponent<MeshRenderer>().material.
              SetTexture("_texture", GlobalController.BlueComboTexture);
                rightTemGo.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                rightTemGo.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                SetSpGO(SpNum, barrierId, rightTemGo, 5);
                SetBarrierID(rightTemGo, BarrierType.BlueCombo);
                break;
            case 8:
                // The gray ball on the right slot uses child 10 and gets no texture or grandchild
                // changes.
                rightTemGo = BarrierChildArry[10];
                SetSpGO(SpNum, barrierId, rightTemGo, 10);
                SetBarrierID(rightTemGo, BarrierType.GrayBall);

                break;
        }
        // Activation comes last, so a child that SetSpGO scaled to zero appears at zero scale
        // rather than at full size first.
        if (leftTemGo != null)
        {
            leftTemGo.SetActive(true);
        }
        if (rightTemGo != null)
        {
            rightTemGo.SetActive(true);
        }
    }

    /// <summary>
    /// Gives the slot child a BarrierType, adding a BarrierID if the child has none; a null child
    /// is ignored.
    /// </summary>
    private void SetBarrierID(GameObject tempGO, BarrierType barrierType)
    {
        if (tempGO == null)
        {
            return;
        }
        var tempGOID = tempGO.GetComponent<BarrierID>();
        if (tempGOID == null)
        {
            tempGOID = tempGO.AddComponent<BarrierID>();
        }
        tempGOID._BarrierType = barrierType;
    }

    /// <summary>
    /// Unlike SetBarrierID this also activates the object and has no null check, so the array entry
    /// must exist.
    /// </summary>
    private void SetMissGOID(GameObject misGO, BarrierType barrierType)
    {
        misGO.SetActive(true);
        var tempGOID = misGO.GetComponent<BarrierID>();
        if (tempGOID == null)
        {
            tempGOID = misGO.AddComponent<BarrierID>();
        }
        tempGOID._BarrierType = barrierType;

    }

    /// <summary>
    /// Records the barrier's special move on its shared BarrierID, so both slots of one barrier get
    /// the same type. Code 1 restores full scale, 2 shrinks the child to zero for BarrierDoScale to
    /// grow back, 3 marks it for BarrierDoSwap; other codes change nothing. index is the child's
    /// position under the barrier, which the coroutines pass to GetChild.
    /// </summary>
    private void SetSpGO(int SpNum, BarrierID barrierId, GameObject tempGO, int index)
    {
        switch (SpNum)
        {
            case 1:
                barrierId._SpeciMoveType = SpeciMoveType.Null;
                tempGO.transform.localScale = Vector3.one;
                break;
            case 2:
                barrierId._SpeciMoveType = SpeciMoveType.Scale;
                tempGO.transform.localScale = Vector3.zero;
                // The Contains check keeps each child index at most once in the list.
                if (!barrierId.SpecChildIndexArray.Contains((short)index))
                {
                    barrierId.SpecChildIndexArray.Add((short)index);
                }

                break;
            case 3:
                barrierId._SpeciMoveType = SpeciMoveType.Swap;
                if (!barrierId.SpecChildIndexArray.Contains((short)index))
                {
                    barrierId.SpecChildIndexArray.Add((short)index);
                }

                break;
        }
    }
    #endregion

    /// <summary>
    /// Prefab child count read in Awake, used to size the initial BarrierChildArry.
    /// </summary>
    private int BarrierChildCount;

    /// <summary>
    /// 当角色穿越障碍物的时候 回收障碍物
    /// </summary>
    /// <param name="_Trans"></param>
    public void DeSpawnGO(Transform _Trans)
    {
        // Called once per barrier passed. Counts the pass, shows progress markers four barriers
        // ahead, spawns more rows every ReSpawnCount passes, starts the special move of the
        // barrier after next, then returns the passed barrier to the pool after half a second.
        PlayerPassedIndex++;
        if (PlayerPassedIndex > CurLevelLenth)
        {
            return;
        }
        // Example with 50 barriers: the 11th pass gives ShowNext4Per 15, and 15 / 50 reaches 0.3,
        // so marker 0 under child 12 of barrier 14 is shown; the 60% marker follows at
        // ShowNext4Per 30, on barrier 29.
        ShowNext4Per = PlayerPassedIndex + 4;
        // The else-if keeps the 60% marker from being checked until the 30% one has been shown,
        // and each flag stops its marker from showing twice in an attempt.
        if (!IsShow30)
        {
            if ((float)ShowNext4Per / CurLevelLenth >= 0.3f)
            {
                AllBarrierTrans[ShowNext4Per - 1].GetChild(12).GetChild(0).gameObject.SetActive(true);
                IsShow30 = true;
            }

        }
        else if (!IsShow60)
        {
            if ((float)ShowNext4Per / CurLevelLenth >= 0.6f)
            {
                AllBarrierTrans[ShowNext4Per - 1].GetChild(12).GetChild(1).gameObject.SetActive(true);
                IsShow60 = true;
            }
        }
        // This flag is based on barriers actually passed and is one of the conditions
        // JudgeCanRevive accepts.
        if ((float)PlayerPassedIndex / CurLevelLenth >= 0.6f)
        {
            IsPlayerArried60 = true;
        }
        // With ReSpawnCount 5 this fires on passes 5, 10, 15 and so on.
        if (PlayerPassedIndex % ReSpawnCount == 0)
        {
            SpawnBarrier();
        }
        if (PlayerPassedIndex >= CurLevelLenth)
        {
            PlayerPassedIndex = CurLevelLenth;
        }
        // The barrier after next is the one whose move is started now; it must lie inside the
        // level.
        MaxIndex = PlayerPassedIndex + 1;
        if (MaxIndex <= CurLevelLenth - 1)
        {
            NextBarrierTransform = AllBarrierTrans[MaxIndex];
            NextBarrierId = NextBarrierTransform.GetChild(11).GetComponent<BarrierID>();
            // The delay shrinks as level speed grows: speed 100 gives (1 - 0.5) * 0.1 = 0.05
            // seconds, and speed 200 gives zero.
            NextBarrierTimer = (1 - (_LevelData._LevefConfig.Speed / 200f)) * 0.1f;
            switch (NextBarrierId._SpeciMoveType)
            {
                case SpeciMoveType.Null:
                    break;
                case SpeciMoveType.Scale:
                    StartCoroutine(BarrierDoScale(NextBarrierTransform, NextBarrierId.SpecChildIndexArray, NextBarrierTimer));
                    break;
                case SpeciMoveType.Swap:
                    StartCoroutine(BarrierDoSwap(NextBarrierTransform, NextBarrierId.SpecChildIndexArray, NextBarrierTimer));
                    break;
            }

        }
        // Despawn is delayed by 0.5 seconds, leaving the passed barrier visible briefly behind the
        // car.
        BarrierPool.Despawn(_Trans, 0.5f);
    }

    /// <summary>
    /// 只有  barrier中的紧急障碍物才会执行 动画  (比如红色和蓝色动画)
    /// </summary>
    /// <param name="barrier"></param>
    /// <param name="timer"></param>
    /// <returns></returns>
    private IEnumerator BarrierDoScale(Transform barrier, List<short> ChildSpInde, float timer)
    {
        // Grows the children that SetSpGO shrank to zero back to full scale after the delay. Only
        // lists of one or two entries start tweens, one per slot.
        if (ChildSpInde.Count == 0)
            yield break;
        yield return new WaitForSeconds(timer);
        if (ChildSpInde.Count == 1)
        {
            AnimateTrans1 = barrier.GetChild(ChildSpInde[0]);
            AnimateTrans1.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(OnScaleCompleted1);
        }
        else if (ChildSpInde.Count == 2)
        {
            AnimateTrans1 = barrier.GetChild(ChildSpInde[0]);
            AnimateTrans2 = barrier.GetChild(ChildSpInde[1]);
            AnimateTrans1.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(OnScaleCompleted1);
            AnimateTrans2.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(OnScaleCompleted2);
        }
    }
    /// <summary>
    /// DOTween callback after the first child finishes growing: it settles the previously animated
    /// child at full scale, then pulses this one down to 0.8 and back. AnimateTrans1 is a shared
    /// field, so the callback uses whatever it holds when the tween ends.
    /// </summary>
    private void OnScaleCompleted1()
    {
        if (LastT1 != null)
        {
            LastT1.DOScale(Vector3.one, 0.1f);
        }

        AnimateTrans1.DOScale(Vector3.one * 0.8f, 0.2f).OnComplete(() =>
        {
            AnimateTrans1.DOScale(Vector3.one, 0.2f);
        });
        LastT1 = AnimateTrans1;
    }
    /// <summary>
    /// Same as OnScaleCompleted1 for the second slot, using AnimateTrans2 and LastT2.
    /// </summary>
    private void OnScaleCompleted2()
    {
        if (LastT2 != null)
        {
            LastT2.DOScale(Vector3.one, 0.1f);
        }

        AnimateTrans2.DOScale(Vector3.one * 0.8f, 0.2f).OnComplete(() =>
        {
            AnimateTrans2.DOScale(Vector3.one, 0.2f);
        });
        LastT2 = AnimateTrans2;
    }

    /// <summary>
    /// After the delay, each marked child slides over 0.5 seconds to its mirror position across the
    /// barrier's local x axis; a child at x = 1.5 moves to x = -1.5. InitPoolPrefabs puts it back
    /// when the instance is reused.
    /// </summary>
    private IEnumerator BarrierDoSwap(Transform barrier, List<short> ChildSpInde, float timer)
    {
        yield return new WaitForSeconds(timer);

        for (int i = 0; i < ChildSpInde.Count; i++)
        {
            var childTrans = barrier.GetChild(ChildSpInde[i]);
            Vector3 tempPos = new Vector3(-childTrans.localPosition.x, childTrans.localPosition.y, childTrans.localPosition.z);
            childTrans.DOLocalMove(tempPos, 0.5f);
        }
    }
    /// <summary>
    /// 设置最后高度
    /// </summary>
    /// <param name="index"></param>
    private void SetFinalStage(int index)
    {
        // The final stage sits at the oriented point of the first index past the last barrier,
        // passed in by SpawnBarrier.
        FinalStage.SetActive(true);
        var oriented = DataManager.Instance.GetBarrierOrientedPoint(index);
        FinalStage.transform.position = oriented.position;
        FinalStage.transform.rotation = oriented.rotation;
    }

    #region 游戏事件
    /// <summary>
    /// 显示Win界面
    /// </summary>
    public void ShowWinView()
    {
        // Opens the win panel with no argument.
        UIPanelManager.Instance.ShowUI(UiId.ID_WinView, null);
    }

    /// <summary>
    /// 重置局部参数--各个关卡参数
    /// </summary>
    public void ResetLocalParm()
    {
        // Clears state that belongs to one attempt: the pass counter, the spawn index, combo and
        // score back to 1, the revive flag, the hit count and both marker flags.
        PlayerPassedIndex = 0;
        CurLveBarrierIndex = 0;
        CurPlayerComboLevel = 1;
        CurPlayerScore = 1;
        IsPlayerReLive = false;
        HitBallCount = 0;
        IsShow30 = false; IsShow60 = false;
    }

    /// <summary>
    /// 重置全局参数
    /// </summary>
    public void ResetGlobalParm()
    {
        // Clears the flags and counters JudgeCanRevive reads, so returning home gives a fresh set
        // of revive conditions.
        IsPlayerArried60 = false;
        PlayerNoReLiveCount = 0;
        IsPlayerJumperLive = false;
        IsPlayerReLive = false;
        HitBallCount = 0;

    }

    /// <summary>
    /// 重置玩家
    /// </summary>
    public void ResetPlayer()
    {
        //随机切换玩家颜色和左右方位
        _PlayerSide = (PlayerSide)Random.Range(0, 2);
        // Random.Range with int bounds excludes the upper bound, so each enum gets 0 or 1.
        _PlayerColor = (PlayerColor)Random.Range(0, 2);
        PlayerCar.SetActive(true);
        ResetLocalParm();
        SetPlayerPostion();
        _PlayerMove.IsOnUI = false;
        UpdatePlayerCarColor();
        UpdateCarPar(CurPlayerComboLevel);
        SetCarParPos(CarParStartPosZ);
        // Level 0 gives (0 - 1) * 10 = -10, clamped to 0, and a size clamped to 0, so the combo
        // effect starts empty.
        UpdateCarPar(0);
        SetStartLinePos();
        // New barriers are spawned here, so callers despawn the old ones first.
        FirstTimeSpawnBarrier();
        // Kill(true) completes the running car tweens before the controller is moved back to its
        // local origin.
        if (_PlayerMove.MoveTweener != null)
            _PlayerMove.MoveTweener.Kill(true);
        if (_PlayerMove.RotateTweener != null)
            _PlayerMove.RotateTweener.Kill(true);

        _CarController.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 游戏结束界面 重来一次按钮
    /// </summary>
    public void LostView_Restart()
    {
        // Despawns every barrier before ResetPlayer spawns a fresh set; global revive state is
        // kept, unlike on the back-to-home paths.
        this.BarrierPool.DespawnAll();
        ResetPlayer();
        UIPanelManager.Instance.ShowUI(UiId.UI_MainView, null);
        this._PlayerMove.MoveCarToDesPos();

    }

    /// <summary>
    /// 游戏结束界面 返回首页按钮
    /// </summary>
    public void LostView_BackToHome()
    {
        // Does the same reset as a restart plus the global parameters, then updates the progress
        // dialog and camera before switching to the home panel.
        this.BarrierPool.DespawnAll();
        ResetGlobalParm();
        ResetPlayer();
        UI_ProgressDialog.Instance.UpdatePlayerProgram();
        CameraManager.Instance.ResetCameraParam();
        UIPanelManager.Instance.HideUI(UiId.UI_MainView, null);
        UIPanelManager.Instance.ShowUI(UiId.ID_HomeView, null);

    }
    /// <summary>
    /// 暂停界面 play
    /// </summary>
    public void PauseView_Play()
    {
        // Resumes movement and swaps the pause panel for the main panel.
        _PlayerMove.Play();
        UIPanelManager.Instance.ShowUI(UiId.UI_MainView, null);
        UIPanelManager.Instance.HideUI(UiId.ID_PauseView, null);
    }
    /// <summary>
    /// 暂停界面 back
    /// </summary>
    public void PauseView_BackHome()
    {
        // Also resets the camera position with false before hiding every panel and showing home.
        this.BarrierPool.DespawnAll();
        ResetGlobalParm();
        ResetPlayer();
        CameraManager.Instance.ResetCameraPos(false);
        CameraManager.Instance.ResetCameraParam();
        UIPanelManager.Instance.HideAllUI(true);
        UIPanelManager.Instance.ShowUI(UiId.ID_HomeView, null);

    }

    /// <summary>
    /// 开始界面 游戏胜利 返回首页按钮
    /// </summary>
    public void WinView_BackHome()
    {
        // The road is changed first; the reset waits in the coroutine until the player movement
        // reports it is configured.
        RoadController.Instance.ChangeRoadType();
        StartCoroutine(SetRoadBack_HomeState());
    }

    private IEnumerator SetRoadBack_HomeState()
    {
        // Waiting here keeps ResetPlayer, which assigns the spline and spawns barriers, from
        // running before IsConfigured holds.
        yield return new WaitUntil(() => _PlayerMove.IsConfigured);
        ResetGlobalParm();
        ResetPlayer();
        CameraManager.Instance.ResetCameraParam();
        UIPanelManager.Instance.HideUI(UiId.ID_WinView, null);
        UIPanelManager.Instance.ShowUI(UiId.ID_HomeView, null);
    }

    /// <summary>
    /// 开始界面 游戏胜利下一关
    /// </summary>
    public void WinView_NextLevel()
    {
        // Only the 60% and revive flags are cleared for the next level; PlayerNoReLiveCount and
        // IsPlayerJumperLive carry over.
        IsPlayerArried60 = false;
        IsPlayerReLive = false;
        this.BarrierPool.DespawnAll();
        RoadController.Instance.ChangeRoadType();
        StartCoroutine(SetRoad_NextLevelState());
    }

    /// <summary>
    /// Same wait as the home path, then resets the player on the new road and returns to the main
    /// panel instead of home.
    /// </summary>
    private IEnumerator SetRoad_NextLevelState()
    {
        yield return new WaitUntil(() => _PlayerMove.IsConfigured);
        ResetPlayer();
        CameraManager.Instance.ResetCameraPos(true);
        UIPanelManager.Instance.HideUI(UiId.ID_WinView, null);
        UIPanelManager.Instance.ShowUI(UiId.UI_MainView, null);
        
    }

    /// <summary>
    /// 开始界面 游戏失败是否复活界面 点击是按钮
    /// </summary>
    public void ReviveView_Yes()
    {
        // Setting IsPlayerReLive makes JudgeCanRevive return false for the rest of this attempt,
        // allowing one revive until a reset clears it.
        MusicController.Instance.Resum();
        IsPlayerReLive = true;
        // Sets UI_MainView's timer to 4.5 and restores the car, its combo effect and its local
        // position before the panels are switched.
        UI_MainView.Instance.timer = 4.5f;
        this.PlayerCar.SetActive(true);
        UpdateCarPar(CurPlayerComboLevel);
        this._CarController.transform.localPosition = Vector3.zero;
        UIPanelManager.Instance.ShowUI(UiId.UI_MainView, "HideBG");
        UIPanelManager.Instance.HideUI(UiId.ID_ReviveView, null);
    }

    /// <summary>
    /// 开始界面 游戏失败是否复活界面 点击否按钮
    /// </summary>
    public void ReviveView_No()
    {
        // Goes straight to the loss panel without changing any revive state.
        UIPanelManager.Instance.ShowUI(UiId.ID_LostView, null);
        UIPanelManager.Instance.HideUI(UiId.ID_ReviveView, null);
    }

    /// <summary>
    /// Returns true when at least one condition holds and the player has not yet revived; for
    /// example PlayerNoReLiveCount 4 with no revive so far gives true, while after a revive the
    /// result is false.
    /// </summary>
    public bool JudgeCanRevive()
    {
        if (IsPlayerArried60 || PlayerNoReLiveCount >= 4 || IsPlayerJumperLive)
        {
            if (!IsPlayerReLive)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 角色颜色
    /// <summary>
    /// Start-line and start-point markers, placed and shown by SetStartLine.
    /// </summary>
    public GameObject StartLineGO;
    public GameObject StartQ;
    /// <summary>
    /// 关闭引导1 的时候调用
    /// </summary>
    public void CloseGuid1()
    {
        // Besides hiding the panel and restoring game time 1, the first guide flips the player's
        // side and calls MoveBall before clearing IsGuid.
        Guid1.SetActive(false);
        GlobalController.SetGameTime(1f);
        if (_PlayerSide == PlayerSide.Left)
        {
            _PlayerSide = PlayerSide.Right;
        }
        else
        {
            _PlayerSide = PlayerSide.Left;
        }
        _PlayerMove.Play();
        _PlayerMove.MoveBall();
        _PlayerMove.IsGuid = false;
    }

    /// <summary>
    /// 关闭引导2 的时候调用
    /// </summary>
    public void CloseGuid2()
    {
        // The second and third guides only hide their panel, restore game time 1 and resume.
        Guid2.SetActive(false);
        GlobalController.SetGameTime(1f);
        _PlayerMove.Play();
    }

    /// <summary>
    /// 关闭引导3 的时候调用
    /// </summary>
    public void CloseGuid3()
    {
        Guid3.SetActive(false);
        GlobalController.SetGameTime(1f);
        _PlayerMove.Play();
    }

    /// <summary>
    /// 根据 comboLevel 更新car的组合特效
    /// </summary>
    /// <param name="comboLevel">车辆击打Combo方块的次数  :次数越多 特效规模越大</param>
    public void UpdateCarPar(int comboLevel)
    {
        // Only the active color's modules change. Rate is (comboLevel - 1) * 10 clamped to 0..100
        // and size is (comboLevel - 1) * 0.2 clamped to 0..0.8: level 3 gives 20 and 0.4, and
        // level 6 gives 50 and 0.8 after clamping.
        switch (_PlayerColor)
        {
            case PlayerColor.Red:
                CarRedParModule_1.rateOverTime = Mathf.Clamp((comboLevel - 1) * 10, 0, 100);
                CarRedParModule_2.startSize = Mathf.Clamp((comboLevel - 1) * 0.2f, 0, 0.8f);

                break;
            case PlayerColor.Blue:
                CarBlueParModule_1.rateOverTime = Mathf.Clamp((comboLevel - 1) * 10, 0, 100);
                CarBlueParModule_2.startSize = Mathf.Clamp((comboLevel - 1) * 0.2f, 0, 0.8f);
                break;
        }
    }

    /// <summary>
    /// 根据玩家选择的颜色 设置车子特效
    /// </summary>
    /// <param name="playerColor"></param>
    private void UpdateCarParColor(PlayerColor playerColor)
    {
        // Turns on the holder of the chosen color, the parent of CarRedChildPar_1 or
        // CarBlueChildPar_1, and turns off the other.
        switch (playerColor)
        {
            case PlayerColor.Red:
                CarRedChildPar_1.transform.parent.gameObject.SetActive(true);
                CarBlueChildPar_1.transform.parent.gameObject.SetActive(false);
                break;
            case PlayerColor.Blue:
                CarRedChildPar_1.transform.parent.gameObject.SetActive(false);
                CarBlueChildPar_1.transform.parent.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Both holders are moved so that switching color keeps the same offset.
    /// </summary>
    public void SetCarParPos(float z)
    {
        var tempPos = new Vector3(0, 0, z);
        CarBlueChildPar_1.transform.parent.localPosition = tempPos;
        CarRedChildPar_1.transform.parent.localPosition = tempPos;
    }
    #endregion

    #region 障碍物点数
    //已经穿过的障碍物index
    [HideInInspector]
    public int PlayerPassedIndex = 0;
    //显示 next4 
    private int ShowNext4Per;
    //is 30
    private bool IsShow30;
    //is 60
    private bool IsShow60;

    /// <summary>
    /// Index of the barrier after next, computed in DeSpawnGO.
    /// </summary>
    private int MaxIndex;
    private int ScaleCount = 0;
    /// <summary>
    /// The children being grown by BarrierDoScale for each slot, and the ones animated before them,
    /// which the completion callbacks settle at full scale.
    /// </summary>
    private Transform AnimateTrans1, AnimateTrans2
        , LastT1, LastT2;

    /// <summary>
    /// The barrier after next, its BarrierID and the delay before its special move, all set in
    /// DeSpawnGO.
    /// </summary>
    private Transform NextBarrierTransform;
    private BarrierID NextBarrierId;
    private float NextBarrierTimer;
    #endregion

    #region 是否是第一关
    //hit ball cune
    [HideInInspector]
    public int HitBallCount = 0;// combo个数
                                //is到达60%
    [HideInInspector]
    public bool IsPlayerArried60 = false;
    //is复活
    [HideInInspector]
    public bool IsPlayerReLive = false;
    //is复活
    [HideInInspector]
    public bool IsPlayerJumperLive = false;
    //不复活使用
    [HideInInspector]
    public int PlayerNoReLiveCount = 0;
    //复活时无敌
    [HideInInspector]
    public bool IsWuDi = false;
    #endregion

}
