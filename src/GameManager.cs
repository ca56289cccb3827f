/*
 * Holds the display language and starts the game: it caps the frame rate, loads all config, shows
 * the home UI, gives the player a random side and colour, and saves progress on quit.
 */
using UnityEngine;

public enum Language{
    CN,
    TCN,
    ENG,
    Korean,
    JP
}

public class GameManager : MonoBehaviour {
    public static GameManager Instance;

    public Language _Language;
    void Start() {
        Application.targetFrameRate = 60;
        Instance = this;
        StartGame();
    }

    public void StartGame() {
        DataManager.Instance.ReadConfigs();
        UIPanelManager.Instance.ShowUI(UiId.ID_HomeView, null);
        // Integer Random.Range excludes the upper bound, so each cast gives enum value 0 or 1.
        PlayerController.Instance._PlayerSide = (PlayerSide)Random.Range(0, 2);
        PlayerController.Instance._PlayerColor = (PlayerColor)Random.Range(0, 2);
        PlayerController.Instance.InitPlayer();
    }

    public void OnApplicationQuit() {
        DataManager.Instance.SavePlayerConfig();
    }
}
