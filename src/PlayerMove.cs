/*
 * Drives the player's car along a Curvy spline and handles lane switching and jumping with DOTween
 * animations on the car's transform. Each left click that does not land on UI flips the shared
 * PlayerController side and animates the car toward that side's X offset. The tweens it stores let
 * KillMove and Jump stop animations that are still running. Play and Stop also move an object
 * through PlayerController.SetCarParPos before they hand over to the base spline controller.
 */
using DG.Tweening;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
 
public class PlayerMove : SplineController
{
    [Header("汽车管理对象")]
    public CarController CarController;
    [HideInInspector]
    public Tweener MoveTweener;
    [HideInInspector]
    public Tweener RotateTweener;
    [Header("移动的距离")]
    public float MoveAmount = 0.8f;
    [Header("移动的该距离需要的时间")]
    public float MoveDuration = 0.25f;
    public bool IsGuid=false;
    [Header("玩家跳起来的高度")]
    public float jumpHight = 0.03f;
    [Header("玩家跳起来的时间")]
    public float jumpUpDuration = 0.3f;
    [Header("玩家降落的时间")]
    public float jumpDownDuration = 0.5f;
    [HideInInspector]
    public bool IsOnUI = false;
    /// <summary>
    /// The jump tweens are kept so that the next Jump can finish any of them that are still
    /// running.
    /// </summary>
    Tweener t1, t2, t3,t4;



    protected override void OnEnable()
    {
        Prepare();
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
    }
    protected override void Update()
    {
        if (!IsPlaying)
            return;
        if (Input.GetMouseButtonDown(0) && !IsOnUI)
        {
            if (PlayerController.Instance._PlayerMove.IsPlaying||IsGuid)
            {
                // Flips the side between the values 0 and 1: 0 gives |0 − 1| = 1, and 1 gives |1 −
                // 1| = 0.
                PlayerController.Instance._PlayerSide = (PlayerSide)Mathf.Abs((int)PlayerController.Instance._PlayerSide - 1);
                MoveBall();
            }
        }
        base.Update();
    }
    /// <summary>
    /// 运动
    /// </summary>
    public void MoveBall()
    {
        float directionTemp;
        if (PlayerController.Instance._PlayerSide == PlayerSide.Left)
        {
            directionTemp = -1;
        }
        else
        {
            directionTemp = 1;
        }

        // Yaws the car 28° toward the new side over half of MoveDuration, then turns it back to
        // zero over the other half, so it looks like it steers into the lane.
        RotateTweener = PlayerController.Instance._CarController.transform.DOBlendableLocalRotateBy(new Vector3(0, 28, 0) * directionTemp, MoveDuration * 0.5f).OnComplete(delegate ()
        {
            PlayerController.Instance._CarController.transform.DOLocalRotate(new Vector3(0, 0, 0), MoveDuration * 0.5f).SetUpdate(true);
        });

        // Moves to an absolute local X of ±MoveAmount, so repeated clicks toward the same side do
        // not stack. With the defaults the car ends at −0.8 or 0.8 after 0.25 s; SetUpdate(true)
        // makes the tween ignore Time.timeScale.
        MoveTweener = PlayerController.Instance._CarController.transform.DOLocalMoveX(MoveAmount * directionTemp, MoveDuration).SetEase(Ease.OutQuad).SetUpdate(true);
    }
    /// <summary>
    /// 开始
    /// </summary>
    public void OnPointEnter()
    {
        IsOnUI = true;
    }
    /// <summary>
    /// 结束
    /// </summary>
    public void OnPointExit()
    {
        IsOnUI = false;
       
    }
    /// <summary>
    /// Both tweeners start out null, so MoveBall must have run before this is called.
    /// </summary>
    public void KillMove() {
        RotateTweener.Kill();
        MoveTweener.Kill();
        }
    public override void Play()
    {
        PlayerController.Instance.SetCarParPos(PlayerController.Instance.CarParMovePosZ);
        base.Play();

    }

    public override void Stop()
    {
        PlayerController.Instance.SetCarParPos(PlayerController.Instance.CarParStartPosZ);
        base.Stop();

    }

    public void Jump()
    {
        // Kill(true) completes a running tween instead of just stopping it. The car snaps to that
        // tween's end pose before the new jump starts, so heights do not accumulate.
        if (t1 != null)
            t1.Kill(true);
        if (t2 != null)
            t2.Kill(true);
        if (t3 != null)
            t3.Kill(true);
        if (t4 != null)
            t4.Kill(true);
        // The rise and pitch are relative blendable tweens, so they combine with any lane-change
        // tween running on the same transform.
        t1 = PlayerController.Instance._CarController.transform.DOBlendableLocalMoveBy(new Vector3(0, jumpHight, 0), jumpUpDuration);

        t2 = PlayerController.Instance._CarController.transform.DOBlendableLocalRotateBy(new Vector3(-28, 0, 0), jumpUpDuration).OnComplete(delegate ()
         {
            
             // The drop returns Y to 0 with a bounce, and the tilt resets in half the drop time.
             t3 = PlayerController.Instance._CarController.transform.DOLocalMoveY(0, jumpDownDuration).SetEase(Ease.OutBounce);
             t4 = PlayerController.Instance._CarController.transform.DOLocalRotate(Vector3.zero, jumpDownDuration * 0.5f);
         });
    }
    public OrientedPoint GetOrientedPoint(float relativePos)
    {
        // Converts relativePos into the spline's TF through GetTF, then builds the rotation from
        // the interpolated tangent and up vectors at that point.
        float tf = GetTF(relativePos);
        Vector3 pos;
        Vector3 tangent;
        Vector3 up;

        GetInterpolatedSourcePosition(tf, out pos, out tangent, out up);
        Quaternion rot = GetRotation(tangent, up, false);
        return new OrientedPoint(pos, rot);
    }

    /// <summary>
    /// Works like MoveBall but with a 20° yaw and no unscaled time. It keeps no tweener, so
    /// KillMove cannot stop it, and it starts the spline controller at the end.
    /// </summary>
    public void MoveCarToDesPos()
    {
        float directionTemp;
        if ( PlayerController.Instance._PlayerSide == PlayerSide.Left)
            directionTemp = -1;
        else
            directionTemp = 1;
        PlayerController.Instance._CarController.transform.DOLocalMoveX(MoveAmount * directionTemp, MoveDuration).SetEase(Ease.OutQuad);

        PlayerController.Instance._CarController.transform.DOBlendableLocalRotateBy(new Vector3(0,20,0) * directionTemp, MoveDuration*0.5f).OnComplete(delegate ()
        {
            PlayerController.Instance._CarController.transform.DOLocalRotate(new Vector3(0, 0, 0), MoveDuration * 0.5f);

        });
        Play();
    }
}
