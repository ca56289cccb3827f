/*
 * Button handler that passes its Name string to GMTools.OnRoadTypeBtnClick.
 */
using UnityEngine;
public class GM_SelectRoad : MonoBehaviour {
    public string Name;
    public void OnBtnClick() {
        GMTools.Instacne.OnRoadTypeBtnClick(Name);
    }
}
