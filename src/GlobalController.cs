/*
 * Loads six shared red and blue textures for the car, balls and combo into static fields during
 * Awake, and wraps setting Time.timeScale.
 */
using UnityEngine;
public class GlobalController : MonoBehaviour {
    public static int NeedCheckID = -1;

    public static GlobalController Instance;
    //总texture
    public static Texture CarBlueTexture, CarRedTexture, RedBallTexture, BlueBallTexture, RedComboTexture, BlueComboTexture;

    void Awake() {
        Instance = this;
        // Resources.Load returns null for a missing path, and the "as" cast gives null for an
        // asset that is not a Texture, so any of these fields can be null.
        CarRedTexture = Resources.Load("Model/CarTex/C4_Rtga") as Texture;
        CarBlueTexture = Resources.Load("Model/CarTex/C4_Btga") as Texture;
        RedBallTexture = Resources.Load("Model/BarrierPrefabs/BarrierTex/DJ_1") as Texture;
        BlueBallTexture = Resources.Load("Model/BarrierPrefabs/BarrierTex/DJ_2") as Texture;
        RedComboTexture = Resources.Load("Model/ComboTex/Combo_R") as Texture;
        BlueComboTexture = Resources.Load("Model/ComboTex/Combo_B") as Texture;
    }

    /// <summary>
    /// 0 stops time-scaled updates and 1 is normal speed.
    /// </summary>
    public static void SetGameTime(float TimeScale) {
        Time.timeScale = TimeScale;
    }


}
