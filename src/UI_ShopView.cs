using UnityEngine;
using UnityEngine.UI;

public enum ItemTyep{
    Car,
    Road
}

/// <summary>
/// Shop of cars and roads; UI_CarShopDrag pages through them.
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
}
