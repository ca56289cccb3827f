/*
 * Pairs a position with a rotation and converts points and directions between that local frame and
 * world space.
 */
using UnityEngine;

public class OrientedPoint
{
    /// <summary>
    /// 表示某个位置
    /// </summary>
    public Vector3 position;
    /// <summary>
    /// 表示方向
    /// </summary>
    public Quaternion rotation;

    public OrientedPoint() { }
    /// <summary>
    ///  初始化该位置的位置和方向
    /// </summary>
    public OrientedPoint(Vector3 _pos, Quaternion _rot)
    {
        position = _pos;
        rotation = _rot;
    }

    public OrientedPoint(Vector3 _pos, Vector3 _rotate)
    {
        position = _pos;
        // Sets the rotation field from Euler angles given in degrees.
        rotation.eulerAngles = _rotate;
    }
    /// <summary>
    /// 将该物体参考系下的位置转换为世界坐标位置
    /// </summary>
    public Vector3 LocalToWorld(Vector3 point)
    {
        return position + rotation * point;
    }

    /// <summary>
    /// 将世界的坐标位置转换为在该物体参考系下的位置
    /// 一般是在a物体参考系下，b物体的位置,用于制作雷达（Radar）系统
    /// </summary>
    public Vector3 WorldToLocal(Vector3 point)
    {
        // Reverses LocalToWorld by removing the offset first and then the rotation, so
        // WorldToLocal(LocalToWorld(p)) gives back p.
        return Quaternion.Inverse(rotation) * (point - position);
    }
    /// <summary>
    /// 它的功能一般是将速度、加速度等转换成该物体的运动方向。
    /// </summary>
    public Vector3 LocalToWorldDirection(Vector3 dir)
    {
        return rotation * dir;
    }
}
