/*
 * Holds a circle (Center, Radius) and a list of arcs given in degrees, with static helpers that
 * turn angles into points on that circle. Angles are measured from the +x axis toward +y, and
 * LerpDegree always moves in increasing degrees, wrapping past 360. Reset fills each arc's hidden
 * fields (center angle, radians and points) from its start and end, so those cached values match
 * Center and Radius only as of the last Reset.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame
{
    public class Perspective2dSphereSettings : MonoBehaviour
    {
        public Vector2 Center = Vector2.zero;

        public float Radius = 0f;

        /// <summary>
        /// Zero when Degrees is null, so callers can loop without a null check.
        /// </summary>
        public int Count { get { return null != Degrees ? Degrees.Length : 0; } }

        public DegreeInfo[] Degrees = null;

        [System.Serializable]
        public class DegreeInfo
        {
            public float DegreeStart = 0f;
            public float DegreeEnd = 0f;

            /// <summary>
            /// Derived by Reset from DegreeStart and DegreeEnd; serialized but hidden so they are
            /// saved without being edited by hand.
            /// </summary>
            [SerializeField, HideInInspector]
            public float DegreeCenter = 0f;
            [SerializeField, HideInInspector]
            public float ThetaStart = 0f;
            [SerializeField, HideInInspector]
            public float ThetaEnd = 0f;
            [SerializeField, HideInInspector]
            public float ThetaCenter = 0f;
            [SerializeField, HideInInspector]
            public Vector2 PosStart = Vector2.zero;
            [SerializeField, HideInInspector]
            public Vector2 PosEnd = Vector2.zero;
            [SerializeField, HideInInspector]
            public Vector2 PosCenter = Vector2.zero;
        }




        /// <summary>
        /// Maps any angle into [0, 360): -450 becomes -90 after the remainder and then 270; 725
        /// becomes 5.
        /// </summary>
        public static float NormalizeDegree(float degree)
        {
            if (-360f > degree || degree >= 360f)   degree %= 360f;
            if (0f > degree)    degree += 360f;
            return degree;
        }

        public static float LerpDegree(float from, float to, float t)
        {
            // base degree to normalize
            from = NormalizeDegree(from);
            to = NormalizeDegree(to);

            // When from is not below to, the arc runs through 360: from 350 to 10 at t 0.5 uses to
            // 370, gives 360 and normalizes to 0; equal angles give a full turn, so from 90 to 90
            // at 0.5 is 270.
            if (from < to)
            {
                return from + ((to - from) * t);
            }
            to += 360;
            return NormalizeDegree(from + ((to - from) * t));
        }

        public static Vector2 LerpDegreePos(float from, float to, float t, Vector2 center, float radius)
        {
            return RadToPos(LerpDegree(from, to, t) * Mathf.Deg2Rad, center, radius);
        }

        public Vector2 LerpDegreePos(float from, float to, float t)
        {
            return RadToPos(LerpDegree(from, to, t) * Mathf.Deg2Rad, Center, Radius);
        }


        public static Vector2 DegreeToPos(float degree, Vector2 center, float radius)
        {
            return RadToPos(degree * Mathf.Deg2Rad, center, radius);
        }

        public Vector2 DegreeToPos(float degree)
        {
            return RadToPos(degree * Mathf.Deg2Rad, Center, Radius);
        }


        /// <summary>
        /// Radius times the unit direction, added to center: theta 0 with center (1,1) and radius 2
        /// gives (3,1).
        /// </summary>
        public static Vector2 RadToPos(float theta, Vector2 center, float radius)
        {
            return center + (RadToDirection(theta) * radius);
        }

        public Vector2 RadToPos(float theta)
        {
            return RadToPos(theta, Center, Radius);
        }


        public static Vector2 DegreeToDirection(float degree) 
        {
            return RadToDirection(degree * Mathf.Deg2Rad);
        }

        public static Vector2 RadToDirection(float theta)
        {
            return new Vector2(Mathf.Cos(theta), Mathf.Sin(theta));
        }



        /// <summary>
        /// Unity calls Reset when the component is added or reset in the Inspector; run it again
        /// after editing arcs, Center or Radius.
        /// </summary>
        public void Reset()
        {
            if (null != Degrees && 0 < Degrees.Length)
            {
                int i = 0;
                for (; i < Degrees.Length; ++i)
                {
                    DegreeInfo info = Degrees[i];
                    // Uses LerpDegree, so an arc from 300 to 60 gets center 0 rather than 180.
                    info.DegreeCenter = LerpDegree(info.DegreeStart, info.DegreeEnd, 0.5f);
                    info.ThetaStart = info.DegreeStart * Mathf.Deg2Rad;
                    info.ThetaEnd = info.DegreeEnd * Mathf.Deg2Rad;
                    info.ThetaCenter = info.DegreeCenter * Mathf.Deg2Rad;
                    info.PosStart = RadToPos(info.ThetaStart);
                    info.PosEnd = RadToPos(info.ThetaEnd);
                    info.PosCenter = RadToPos(info.ThetaCenter);
                }
            }
            else
            {
                // With no arcs, one near-full circle from 0 to 359.99 is made, its center set
                // directly to 180.
                Degrees = new DegreeInfo[1];

                DegreeInfo info = new DegreeInfo();
                info.DegreeStart = 0;
                info.DegreeCenter = 180;
                info.DegreeEnd = 359.99f;
                info.ThetaStart = info.DegreeStart * Mathf.Deg2Rad;
                info.ThetaEnd = info.DegreeEnd * Mathf.Deg2Rad;
                info.ThetaCenter = info.DegreeCenter * Mathf.Deg2Rad;
                info.PosStart = RadToPos(info.ThetaStart);
                info.PosEnd = RadToPos(info.ThetaEnd);
                info.PosCenter = RadToPos(info.ThetaCenter);
                Degrees[0] = info;
            }
        }
    }
}
