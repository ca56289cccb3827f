/*
 * Maps UiId values to the UIBase panels found among its direct children when it wakes, then shows
 * or hides panels by id. Showing activates a panel before calling its OnShow with the given value.
 * Ids with no registered panel are ignored, and a later child with a repeated id replaces the
 * earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the UIBase panels that stand below it, by their id.
/// </summary>
public class UIPanelManager : MonoBehaviour {
    public static UIPanelManager Instance;

    private Dictionary<UiId, UIBase> PanelDic = new Dictionary<UiId, UIBase>();

    void Awake() {
        Instance = this;
        for (int i = 0; i < transform.childCount; i++) {
            UIBase _UIBase = transform.GetChild(i).GetComponent<UIBase>();
            // Children without a UIBase, such as the Guid overlays, are skipped.
            if (_UIBase) {
                PanelDic[_UIBase.id] = _UIBase;
            }
        }
    }

    public void ShowUI(UiId id, string value = null) {
        UIBase _UIBase;
        if (PanelDic.TryGetValue(id, out _UIBase)) {
            _UIBase.gameObject.SetActive(true);
            _UIBase.OnShow(value);
        }
    }

    public void HideUI(UiId id, string value = null) {
        UIBase _UIBase;
        if (PanelDic.TryGetValue(id, out _UIBase)) {
            _UIBase.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every panel that is shown.
    /// </summary>
    public void HideAllUI(bool IsHideAll) {
        foreach (UIBase _UIBase in PanelDic.Values) {
            if (_UIBase.gameObject.activeSelf) {
                _UIBase.gameObject.SetActive(false);
            }
        }
    }
}
