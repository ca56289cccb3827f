// Replacement of the Curvy spline library (FluffyUnderware.Curvy): a spline is a path through control points
// that the scene sets, and a SplineController moves its own transform along it by Speed units a second.
// Positions along a spline are fractions of its length (TF here is that same fraction).
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        /// <summary>The path's points, in the spline object's own space.</summary>
        public List<Vector3> ControlPoints = new List<Vector3>();

        public float Length
        {
            get
            {
                float length = 0;
                for (int i = 1; i < ControlPoints.Count; i++) length += Vector3.Distance(ControlPoints[i - 1], ControlPoints[i]);
                return length * transform.lossyScale.x;
            }
        }

        /// <summary>World position and direction at a fraction (clamped to 0..1) of the length.</summary>
        public void Interpolate(float tf, out Vector3 position, out Vector3 tangent)
        {
            float left = Mathf.Clamp01(tf) * Length / transform.lossyScale.x;
            int i = 1;
            for (; i < ControlPoints.Count - 1; i++)
            {
                float segment = Vector3.Distance(ControlPoints[i - 1], ControlPoints[i]);
                if (left <= segment) break;
                left -= segment;
            }
            Vector3 a = ControlPoints[i - 1], b = ControlPoints[i];
            float part = Vector3.Distance(a, b) < 1e-6f ? 0 : left / Vector3.Distance(a, b);
            position = transform.TransformPoint(Vector3.LerpUnclamped(a, b, Mathf.Clamp01(part)));
            tangent = (transform.rotation * (b - a)).normalized;
        }
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : MonoBehaviour
    {
        public CurvySpline Spline;
        /// <summary>Units a second.</summary>
        public float Speed;
        /// <summary>Where Prepare puts the controller: a fraction 0..1 of the spline's length.</summary>
        public float InitialPosition;
        float relativePosition;
        bool playing;

        public float Length => Spline ? Spline.Length : 0f;
        public bool IsConfigured => Spline && Spline.Length > 0;
        public bool IsPlaying => playing;

        public void Prepare()
        {
            relativePosition = InitialPosition;
            Place();
        }

        public virtual void Play() => playing = true;
        /// <summary>Stops where it is; Play goes on from there.</summary>
        public virtual void Stop() => playing = false;

        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        protected virtual void Update()
        {
            if (!playing || !IsConfigured) return;
            relativePosition += Speed * Time.deltaTime / Length;
            if (relativePosition >= 1f)
            {
                relativePosition = 1f;
                playing = false;
            }
            Place();
        }

        void Place()
        {
            if (!IsConfigured) return;
            GetInterpolatedSourcePosition(relativePosition, out var position, out var tangent, out var up);
            transform.position = position;
            transform.rotation = GetRotation(tangent, up, false);
        }

        public float GetTF(float relativePosition) => Mathf.Clamp01(relativePosition);

        public void GetInterpolatedSourcePosition(float tf, out Vector3 position, out Vector3 tangent, out Vector3 up)
        {
            Spline.Interpolate(tf, out position, out tangent);
            up = Spline.transform.up;
        }

        public Quaternion GetRotation(Vector3 tangent, Vector3 up, bool inverse) =>
            Quaternion.LookRotation(inverse ? -tangent : tangent, up);
    }
}
