using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum ItemTyep{
    Car,
    Road
}

/// <summary>
/// Shop of cars and roads. It places one turning model per shop row on its stage, pages through them with
/// UI_CarShopDrag, and uses the item shown once its condition is met.
/// </summary>
public class UI_ShopView : UIBase {
    public static UI_ShopView Instance;

    public ItemTyep _ItemTyep;
    public ScrollRect ScrollRect;
    public Transform CarStageParentTrans;
    public Transform RoadParentTrans;
    public int CarCount;
    public float CarOffsetX;
    public float RoadOffsetX;
    public int CurStayCarID;
    public int CurStayRoadID;
    public float CarMaxScale;
    public float CarMinScale;
    public float RoadMaxScale;
    public float RoadMinScale;
    public Button PlayButton;
    public Button LockButton;
    public GameObject ProgressGO;
    public Image ProgressGOBarImg;
    public UI_CarShopDrag uiCarShopDrag;
    public Button CarBtn;
    public Button RoadBtn;
    public Button BackBtn;
    public float ModelRotateSpeed = 30f;

    /// <summary>
    /// The models are placed here, before UI_CarShopDrag reads CarCount in its Start. Car IDs count from 1
    /// and road IDs follow them, so each ID gives its place on the stage.
    /// </summary>
    void Awake() {
        Instance = this;
        CarCount = DataManager.Instance.GetCarCount();
        // The dictionaries are static: models of an earlier scene are dropped.
        DataManager.CarObjDictionary.Clear();
        DataManager.RoadObjDictionary.Clear();
        for (int i = 0; i < DataManager.ShopConfigArray.Length; i++) {
            ShopData _ShopData = DataManager.ShopConfigArray[i];
            Transform model = (Instantiate(Resources.Load(_ShopData.ModelPath)) as GameObject).transform;
            model.gameObject.AddComponent<CarAndRoadRotate>().RotateSpeed = ModelRotateSpeed;
            if (_ShopData.Type == 1) {
                PlaceModel(model, CarStageParentTrans, (_ShopData.ID - 1) * CarOffsetX);
                DataManager.CarObjDictionary.Add(_ShopData.ID, model);
            } else {
                PlaceModel(model, RoadParentTrans, (_ShopData.ID - CarCount - 1) * RoadOffsetX);
                DataManager.RoadObjDictionary.Add(_ShopData.ID, model);
            }
        }
    }

    void Start() {
        CarBtn.onClick.AddListener(OnCarBtnClick);
        RoadBtn.onClick.AddListener(OnRoadBtnClick);
        PlayButton.onClick.AddListener(OnPlayBtnClick);
        BackBtn.onClick.AddListener(OnBackBtnClick);
    }

    void PlaceModel(Transform model, Transform stage, float x) {
        model.SetParent(stage);
        model.localPosition = new Vector3(x, 0, 0);
        model.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Opens on the car tab at the player's car.
    /// </summary>
    public override void OnShow(string value = null) {
        _ItemTyep = ItemTyep.Car;
        CurStayCarID = DataManager.Instance.playerData.PlayerCurCarID;
        CurStayRoadID = DataManager.Instance.playerData.PlayerCurRoadID;
        StartCoroutine(ShowAfterDragStart());
    }

    // UI_CarShopDrag builds its page arrays in its Start, which runs before the next frame's coroutines.
    IEnumerator ShowAfterDragStart() {
        yield return null;
        ShowItems();
    }

    /// <summary>
    /// Shows the pages and the stage of the current tab, at the item the tab stays on.
    /// </summary>
    void ShowItems() {
        bool IsCar = _ItemTyep == ItemTyep.Car;
        CarStageParentTrans.gameObject.SetActive(IsCar);
        RoadParentTrans.gameObject.SetActive(!IsCar);
        uiCarShopDrag.transform.GetChild(0).gameObject.SetActive(IsCar);
        uiCarShopDrag.transform.GetChild(1).gameObject.SetActive(!IsCar);
        foreach (Transform car in DataManager.CarObjDictionary.Values) {
            car.localScale = Vector3.one * CarMinScale;
        }
        foreach (Transform road in DataManager.RoadObjDictionary.Values) {
            road.localScale = Vector3.one * RoadMinScale;
        }
        StartCoroutine(uiCarShopDrag.SetTargetPageByID());
        uiCarShopDrag.UpdateItemInfo(IsCar ? CurStayCarID : CurStayRoadID);
    }

    void OnCarBtnClick() {
        MusicController.Instance.PlayMusicEff("Btn");
        _ItemTyep = ItemTyep.Car;
        ShowItems();
    }

    void OnRoadBtnClick() {
        MusicController.Instance.PlayMusicEff("Btn");
        _ItemTyep = ItemTyep.Road;
        ShowItems();
    }

    /// <summary>
    /// Uses the item shown: the car is rebuilt, or the road's texture changes; either is saved.
    /// </summary>
    void OnPlayBtnClick() {
        MusicController.Instance.PlayMusicEff("Btn");
        if (_ItemTyep == ItemTyep.Car) {
            DataManager.Instance.playerData.PlayerCurCarID = CurStayCarID;
            PlayerController.Instance.InstantiateCar(CurStayCarID);
        } else {
            DataManager.Instance.playerData.PlayerCurRoadID = CurStayRoadID;
            RoadController.Instance.ChangeRoadTexture(CurStayRoadID);
        }
        DataManager.Instance.SavePlayerConfig();
    }

    /// <summary>
    /// Items looked at here no longer wait, so the home badge is checked again.
    /// </summary>
    void OnBackBtnClick() {
        MusicController.Instance.PlayMusicEff("Btn");
        UIPanelManager.Instance.HideUI(this.id);
        UI_HomeView.Instance.CheckHomeViewRed();
    }
}
