// Stand-in for UnityEngine.AnimationCurve and Keyframe: straight lines between keys, flat past the ends.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            // A stable sort, so keys sharing a time keep their given order.
            this.keys = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(keys, k => k.time));
        }

        public float Evaluate(float time)
        {
            int n = keys.Length;
            if (n == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[n - 1].time) return keys[n - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe lo = keys[i - 1], hi = keys[i];
            float span = hi.time - lo.time;
            return span <= 0f ? hi.value : lo.value + (hi.value - lo.value) * ((time - lo.time) / span);
        }
    }
}
