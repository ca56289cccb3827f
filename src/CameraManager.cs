/*
 * Orbits the player camera around the car while IsRotateCamera is set, and can swing it back to
 * its starting pose. FixedUpdate turns the camera about the car's up axis and adds each step to
 * CameraDegAccumulate. IResetCamera reads that total to pick a direction and angle, rotates until
 * the angle is used up, then snaps to the local pose saved in Start and hands control to either
 * the car mover or GMTools. ResetCameraPos skips the animation, restores the pose at once and
 * zeroes the car's local position at the end of the frame. Start must run before any reset, since
 * it records the pose that resets return to.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class CameraManager : MonoBehaviour {
    public static CameraManager Instance;
    public Transform PlayerCameraTrans;
    public Transform ShopRenderCamera;
    public Transform UIBackGroundCamer;

    /// <summary>
    /// Local pose captured in Start; every reset path writes these values back.
    /// </summary>
    private Vector3 RecordCameraPostion;
    private Vector3 RecordCameraRotate;
    /// <summary>
    /// Total degrees turned by the auto-orbit since the last reset; it only grows, so IResetCamera
    /// works on it in half-turns of 180.
    /// </summary>
    private float CameraDegAccumulate = 0f;
    [HideInInspector]
    public bool IsRotateCamera = true;

    [Header("摄像机自动旋转速度")]
    public float CameraAutoRotateSpeed = 20f;
    [Header("摄像机回归时的旋转速度")]
    public float CameraResetRotateSpeed = 30f;

    void Start() {
        Instance = this;
        RecordCameraPostion = PlayerCameraTrans.localPosition;
        RecordCameraRotate = PlayerCameraTrans.localEulerAngles;
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    void FixedUpdate() {
        if (IsRotateCamera) {
            // Inside FixedUpdate, Unity returns the fixed step from Time.deltaTime, so the orbit
            // advances CameraAutoRotateSpeed degrees per second of fixed time.
            PlayerCameraTrans.RotateAround(PlayerController.Instance._CarController.transform.position, PlayerController.Instance._CarController.transform.up, CameraAutoRotateSpeed * Time.deltaTime);
            CameraDegAccumulate += CameraAutoRotateSpeed * Time.deltaTime;
        }
    }

    public void ResetCamera() {
        StartCoroutine(IResetCamera(false));
    }

    public IEnumerator IResetCamera(bool ISGM_TOOLS) {
        IsRotateCamera = false;
        // The camera always ends on a whole turn by the shorter way. With 400 degrees, BeiShu is 2
        // and RemainDeg is 40, so it turns back 40 to 360. With 250, BeiShu is 1 and RemainDeg
        // becomes 180 - 70 = 110, so it turns forward 110 to 360.
        int BeiShu =(int)( CameraDegAccumulate / 180f );
        float RemainDeg = CameraDegAccumulate % 180f;
        float dir;
        if((BeiShu % 2) == 0) {//看见的侧面是正面
            dir = -1;           
        } else {//正面是反面
            dir = 1;
            RemainDeg = 180f - RemainDeg;
        }
        // This loop yields once per frame, so it steps by the frame's delta time. The last step
        // can overshoot by up to one step, and the snap below removes that error.
        while (RemainDeg > 0) {
            PlayerCameraTrans.RotateAround(PlayerController.Instance._CarController.transform.position, PlayerController.Instance._CarController.transform.up, Time.deltaTime * CameraResetRotateSpeed * dir);
            RemainDeg -= (Time.deltaTime * CameraResetRotateSpeed);
            yield return null;
        }

        CameraDegAccumulate = 0f;
        // Restoring the recorded pose clears any drift left by the stepped rotation.
        PlayerCameraTrans.localPosition = RecordCameraPostion;
        PlayerCameraTrans.localEulerAngles = RecordCameraRotate;     
        // The flag picks the follow-up step: the normal path starts the car moving, and the tool
        // path calls GMTools instead.
        if (!ISGM_TOOLS) {
            PlayerController.Instance._PlayerMove.MoveCarToDesPos();
        } else {
            GMTools.Instacne.SetStartTriggerPos();
        }

    }

    /// <summary>
    /// IResetCamera leaves IsRotateCamera false, so this call is what starts the orbit again, with
    /// a fresh count.
    /// </summary>
    public void ResetCameraParam() {
        IsRotateCamera = true;
        CameraDegAccumulate = 0;
    }

    public void ResetCameraPos(bool IsPlay = false) {
        // The car's current move is stopped before the camera pose is restored.
        PlayerController.Instance._PlayerMove.KillMove();
        CameraDegAccumulate = 0f;
        PlayerCameraTrans.localPosition = RecordCameraPostion;
        PlayerCameraTrans.localEulerAngles = RecordCameraRotate;
        StartCoroutine(ResetPlayerPos(IsPlay));
    }

    IEnumerator ResetPlayerPos(bool IsPlay) {
        // The car's local position is zeroed only at the end of the frame; IsPlay then decides
        // whether it starts moving again.
        yield return new WaitForEndOfFrame();
        PlayerController.Instance._CarController.transform.localPosition = Vector3.zero;
        if (IsPlay)
            PlayerController.Instance._PlayerMove.MoveCarToDesPos();

    }

}
