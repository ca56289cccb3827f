/*
 * Picks the road spline for the current level and applies the chosen road texture to it.
 * ChangeRoadType turns on only the spline whose index is the level's RoadType minus one, assigns
 * it to the player's controller, then loads the texture for the player's current road.
 * RecordRoadType prevents work when the type has not changed; HideRoads resets it to -1 so the
 * next call applies the road again.
 */
using FluffyUnderware.Curvy;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class RoadController : MonoBehaviour
{
    public static RoadController Instance;
    int RecordID = -2;
    Transform RoadMatTrans;
    Texture RoadTexture;
    int RecordRoadType = -1;
    string RoadPath = string.Empty;
    [HideInInspector]
    public CurvySpline CurUseCurvySpline;
    private void Awake()
    {
        Instance = this;
    }
    public void HideRoads()
    {
        RecordRoadType = -1;
        for (int i = 0; i < DataManager.AllCurvyList.Count; i++)
        {
            DataManager.AllCurvyList[i].gameObject.SetActive(false);
        }
    }
    public void ChangeRoadType()
    {
        LevelData _LevelData = DataManager.Instance.GetLevelDataByID(DataManager.Instance.playerData.CurLevel);
        if (RecordRoadType == _LevelData._LevefConfig.RoadType)
            return;
        RecordRoadType = _LevelData._LevefConfig.RoadType;
        // RoadType is 1-based: RoadType 1 selects the first spline in AllCurvyList.
        int index = _LevelData._LevefConfig.RoadType-1;
        for (int i = 0; i < DataManager.AllCurvyList.Count; i++)
        {
            if (index == i)
            {
                DataManager.AllCurvyList[i].gameObject.SetActive(true);
            }
            else
            {
                DataManager.AllCurvyList[i].gameObject.SetActive(false);
            }
        }
        PlayerController.Instance._PlayerMove.Spline = CurUseCurvySpline = DataManager.AllCurvyList[index];
        // The renderer is taken from the first child of "Generator/Create Mesh" under the selected
        // spline.
        RoadMatTrans=CurUseCurvySpline.transform.Find("Generator/Create Mesh").GetChild(0);
        ChangeRoadTexture(DataManager.Instance.playerData.PlayerCurRoadID);
    }
    public void ChangeRoadTexture(int RoadID)
    {
        RecordID = RoadID;
        // Road IDs are numbered after the car IDs, so the car count is subtracted. For example,
        // RoadID 7 with 5 cars loads "Model/RoadPrefab/Road2".
        RoadPath = string.Format("Model/RoadPrefab/Road{0}", RoadID- DataManager.Instance.GetCarCount());
        RoadTexture = Resources.Load(RoadPath) as Texture;
        StartCoroutine(ParperToChangeRoad(RoadTexture));
      
    }
    IEnumerator ParperToChangeRoad(Texture roadTexture)
    {
        // Waits until the player's controller is configured on the new spline and has a positive
        // length before the texture is set.
        yield return new WaitUntil(
          () => PlayerController.Instance._PlayerMove.IsConfigured && PlayerController.Instance._PlayerMove.Length > 0);
        // Reading .material gives this renderer its own material instance, so the texture change
        // does not affect the shared asset.
        RoadMatTrans.GetComponent<MeshRenderer>().material.SetTexture("_texture", roadTexture);
    }
}
