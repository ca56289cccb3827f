/*
 * Turns a horizontal ScrollRect in the shop into a paged carousel for cars or roads. Each frame,
 * the normalized scroll position slides the 3D car stage or the road parent along X. Dragging
 * recomputes the nearest page, rescales the previous and new items, and refreshes the description.
 * Releasing the drag sets the snap target, which Update eases toward. Car IDs run from 1 to
 * CarCount, and road IDs continue from CarCount + 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;
 
public class UI_CarShopDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [HideInInspector]
    private int currentPageIndex = -1;
    public float smooting = 4;
    private ScrollRect _ScrollRect;
    private float CarMoveSpeed;
    private float RoadMoveSpeed;
    private Vector3 CarRecordPos;
    private Vector3 RoadRecordPos;
    private bool IsDrag = false;
    private float[] CarPageArray;
    private float[] RoadPageArray;
    private float targethorizontal;
    /// <summary>
    /// Holds the ID of the item currently shown enlarged, not an array index.
    /// </summary>
    private int LastCarIndex = 1;
    private int LastRoadIndex;
    private bool IsSetTarget = false;
    private int RoadCount;
    private ShopData _ShopData;
    private void Start()
    {
        _ScrollRect = _UiShopView.ScrollRect;
        CarRecordPos = _UiShopView.CarStageParentTrans.position;
        RoadRecordPos = _UiShopView.RoadParentTrans.position;
      InitCarAndRoad();
    }

    private void Update()
    {
        if (!IsDrag)
        {
            if (IsSetTarget)
            {
                // A target set by SetTargetPageByID is applied at once, without easing.
                _ScrollRect.horizontalNormalizedPosition = targethorizontal;
                IsSetTarget = false;
            }
            else
            {
                // Eases toward the target by 4·Δt of the remaining gap each frame. At 60 fps that
                // is about 6.7% per frame.
                _ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(_ScrollRect.horizontalNormalizedPosition, targethorizontal, Time.deltaTime * smooting);
            }
        }
        switch (UI_ShopView.Instance._ItemTyep)
        {
            case ItemTyep.Car:
                // Position x is −normalized × (count − 1) × offset. With 5 cars and an offset of
                // 2, a scroll of 0.5 gives x = −4, which centres the third car. Y and Z keep the
                // values read in Start.
                CarRecordPos.x = -_ScrollRect.horizontalNormalizedPosition * CarMoveSpeed;
                UI_ShopView.Instance.CarStageParentTrans.position = CarRecordPos;
                break;
            case ItemTyep.Road:
                RoadRecordPos.x = -_ScrollRect.horizontalNormalizedPosition * RoadMoveSpeed;
                UI_ShopView.Instance.RoadParentTrans.position = RoadRecordPos;
                break;
        }
    }
    private void InitCarAndRoad()
    {
        RoadCount = DataManager.Instance.GetRoadCount();
        LastCarIndex = 1;
        // Roads start right after the cars, so with 5 cars the first road ID is 6.
        LastRoadIndex = _UiShopView.CarCount + 1;
        CarMoveSpeed = (_UiShopView.CarCount - 1) * _UiShopView.CarOffsetX;
        RoadMoveSpeed = (RoadCount - 1) * _UiShopView.RoadOffsetX;
        SetPageArrayValu();
    }
    private void SetPageArrayValu()
    {
        CarPageArray = new float[_UiShopView.CarCount];
        for (int i = 0; i < _UiShopView.CarCount; i++)
        {
            // Gives evenly spaced page positions: with 5 cars these are 0, 0.25, 0.5, 0.75 and 1.
            CarPageArray[i] = (float)i / (_UiShopView.CarCount - 1);
        }
        RoadPageArray = new float[RoadCount];
        for (int i = 0; i < RoadCount; i++)
        {
            RoadPageArray[i] = (float)i / (RoadCount - 1);
        }
        Transform Cartrans = transform.GetChild(0);
        Transform RoadTrans=transform.GetChild(1);
        for (int i = 0; i < Cartrans.childCount; i++)
        {
            // Only the first CarCount children are switched on. Children beyond that count are
            // left unchanged.
            if (i < _UiShopView.CarCount)
            {
                Cartrans.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                break;
            }
        }
        for (int i = 0; i < RoadTrans.childCount; i++)
        {
            if (i < RoadCount)
                RoadTrans.GetChild(i).gameObject.SetActive(true);
            else
                break;
        }
    }


    public IEnumerator SetTargetPageByID()
    {
        switch (UI_ShopView.Instance._ItemTyep)
        {
            case ItemTyep.Car:
                // CurStayCarID is 1-based, so 1 is subtracted to get the page index.
                targethorizontal = CarPageArray[_UiShopView.CurStayCarID-1];
                if (DataManager.CarObjDictionary.TryGetValue(_UiShopView.CurStayCarID, out tempTrans))
                {
                    tempTrans.localScale = Vector3.one * _UiShopView.CarMaxScale;
                    LastCarIndex = _UiShopView.CurStayCarID;
                    if (DataManager.Instance.PlayerNeedCheckList.Contains(_UiShopView.CurStayCarID))
                    {
                        DataManager.Instance.PlayerNeedCheckList.Remove(_UiShopView.CurStayCarID);
                    }
                }
                break;
            case ItemTyep.Road:
                // Converts a road ID into a page index: with 5 cars, road ID 6 gives index 0.
                int index = _UiShopView.CurStayRoadID- _UiShopView.CarCount-1;
                targethorizontal = RoadPageArray[index];
                if (DataManager.RoadObjDictionary.TryGetValue(_UiShopView.CurStayRoadID, out tempTrans))
                {
                    tempTrans.localScale = Vector3.one * _UiShopView.RoadMaxScale;
                    LastRoadIndex = _UiShopView.CurStayRoadID;
                    if (DataManager.Instance.PlayerNeedCheckList.Contains(_UiShopView.CurStayRoadID))
                    {
                        DataManager.Instance.PlayerNeedCheckList.Remove(_UiShopView.CurStayRoadID);
                    }
                }
                break;
        }
        // Makes the next Update jump straight to the target. All of the work above happens before
        // the single yield.
        IsSetTarget = true;
        yield return null;
    }
    private void SetTargethorizontal()
    {
        var currentHorizontal = _ScrollRect.horizontalNormalizedPosition;
        switch (_UiShopView._ItemTyep)
        {
            case ItemTyep.Car:
                int carcurpageindex = 0;
                var mindiscar = Mathf.Abs(CarPageArray[0] - currentHorizontal);

                for (int i = 1; i < CarPageArray.Length; ++i)
                {
                    var curdiscar = Mathf.Abs(CarPageArray[i] - currentHorizontal);
                    // The strict < keeps the lower page on a tie. For example, a scroll of 0.6
                    // with 5 cars gives distances 0.6, 0.35, 0.1, 0.15 and 0.4, so index 2, car ID
                    // 3 and a target of 0.5.
                    if (curdiscar < mindiscar)
                    {
                        carcurpageindex = i;
                        mindiscar = curdiscar;
                    }
                }
                // Seeing an item removes it from PlayerNeedCheckList.
                _UiShopView.CurStayCarID = carcurpageindex + 1;
                targethorizontal = CarPageArray[carcurpageindex];
                if (DataManager.Instance.PlayerNeedCheckList.Contains(_UiShopView.CurStayCarID))
                {
                    DataManager.Instance.PlayerNeedCheckList.Remove(_UiShopView.CurStayCarID);
                }
                break;
            case ItemTyep.Road:
                int roadcurpageindex = 0;
                var minroaddis = Mathf.Abs(RoadPageArray[0] - currentHorizontal);
                for (int i = 1; i < RoadPageArray.Length; ++i)
                {
                    var curroaddis = Mathf.Abs(RoadPageArray[i] - currentHorizontal);
                    if (curroaddis < minroaddis)
                    {
                        roadcurpageindex = i;
                        minroaddis = curroaddis;
                    }
                }
                _UiShopView.CurStayRoadID = roadcurpageindex + _UiShopView.CarCount+1;
                targethorizontal = RoadPageArray[roadcurpageindex];
                if (DataManager.Instance.PlayerNeedCheckList.Contains(_UiShopView.CurStayRoadID))
                {
                    DataManager.Instance.PlayerNeedCheckList.Remove(_UiShopView.CurStayRoadID);
                }
                break;
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsDrag = false;
        // Sets the snap target; Update then eases toward it because IsDrag is false.
        SetTargethorizontal();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Runs on every drag event, so the current ID follows the finger while the list moves
        // freely.
        SetTargethorizontal();
        if (_UiShopView._ItemTyep == ItemTyep.Car)
        {
            if (LastCarIndex != _UiShopView.CurStayCarID)
            {
                // Runs only when the nearest item changes. The previous item shrinks and the new
                // one grows over 0.3 s.
                DataManager.CarObjDictionary[LastCarIndex].DOScale(Vector3.one * _UiShopView.CarMinScale, 0.3f);
                DataManager.CarObjDictionary[_UiShopView.CurStayCarID].DOScale(Vector3.one * _UiShopView.CarMaxScale, 0.3f);
                LastCarIndex = _UiShopView.CurStayCarID;
                UpdateItemInfo(_UiShopView.CurStayCarID);
            }
        }
        else
        {
            if (LastRoadIndex != _UiShopView.CurStayRoadID)
            {
                DataManager.RoadObjDictionary[LastRoadIndex].DOScale(Vector3.one * _UiShopView.RoadMinScale, 0.3f);
                DataManager.RoadObjDictionary[_UiShopView.CurStayRoadID].DOScale(Vector3.one * _UiShopView.RoadMaxScale, 0.3f);
                LastRoadIndex = _UiShopView.CurStayRoadID;
                UpdateItemInfo(_UiShopView.CurStayRoadID);
            }
        }
    }
    public Text DescText;
    public UI_ShopView _UiShopView;
    private Transform tempTrans;
    public void UpdateItemInfo(int ItemID)
    {
        _ShopData = DataManager.Instance.GetShopDataByID(ItemID);
        string tempDesc = DataManager.Instance.GetDiffLanguByID(_ShopData.Desc);
        // Every "_" in the localized text is replaced with the item's purchase condition value.
        tempDesc = tempDesc.Replace("_", _ShopData.GouMaiCondition.ToString());
        DescText.text = tempDesc;
        DataManager.Instance.CheckCondition(_ShopData.GouMaiType, _ShopData.GouMaiCondition, 1, 0);
    }
    public void IsHaveEnoughAch(int HaveNum, int NeedNum)
    {
        if (HaveNum >= NeedNum)
        {
            _UiShopView.PlayButton.gameObject.SetActive(true);
            _UiShopView.LockButton.gameObject.SetActive(false);
            _UiShopView.ProgressGO.gameObject.SetActive(false);
        }
        else
        {
            _UiShopView.PlayButton.gameObject.SetActive(false);
            _UiShopView.LockButton.gameObject.SetActive(true);
            _UiShopView.ProgressGO.gameObject.SetActive(true);
            _UiShopView.ProgressGO.transform.localScale = Vector3.one;
            // Keeps the fill division from dividing by zero. For example, having 3 of 10 needed
            // gives a fill of 0.3.
            if (NeedNum == 0)
            {
                NeedNum = 1;        
            }
            _UiShopView.ProgressGOBarImg.fillAmount = (float)HaveNum / NeedNum;
        }
    }
}
