using UnityEngine;

namespace SuperSushiMerge
{
    /// <summary>
    /// One running animation of a transform's position, rotation, scale or colour; TweenManager
    /// advances it every frame.
    /// </summary>
    public class Tween
    {
        public enum Type
        {
            Position,
            Rotation,
            Scale,
            Color
        }

        public enum InterpolationType
        {
            Linear,
            Smooth,
            EaseTo,
            EaseFrom,
            Bounce,
            Elastic
        }

        public enum RepeatMode
        {
            Once,
            Loop,
            Bounce
        }

        public delegate void OnTweenFinishedEvent(Tween tween);

        public Transform target;
        public Type type;
        public Vector3 from;
        public Vector3 to;
        public Color colorFrom;
        public Color colorTo;
        public float lifetime;
        public float timer;
        public float delay;
        /// <summary>
        /// 1 runs from "from" to "to", -1 back again.
        /// </summary>
        public int direction = 1;
        public InterpolationType interpolationType;
        public RepeatMode repeatMode;
        public OnTweenFinishedEvent onFinished;
        public bool useUnscaledTime;
    }
}
