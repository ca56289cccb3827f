using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown at the finish line. Its buttons go on to the next level or back to the home view.
/// </summary>
public class UI_WinView : UIBase
{
    public Button NextLevelBtn;
    public Button HomeBtn;
    void Start()
    {
        NextLevelBtn.onClick.AddListener(PlayerController.Instance.WinView_NextLevel);
        HomeBtn.onClick.AddListener(PlayerController.Instance.WinView_BackHome);
    }
}
