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
        private Keyframe[] keyList;

        public AnimationCurve(params Keyframe[] keys)
        {
            keyList = Sorted(keys);
        }

        // The getter hands out a copy, as Unity does; keys are kept sorted by time.
        public Keyframe[] keys
        {
            get { return (Keyframe[])keyList.Clone(); }
            set { keyList = Sorted(value); }
        }

        static Keyframe[] Sorted(Keyframe[] keys)
        {
            if (keys == null) return new Keyframe[0];
            // A stable sort, so keys sharing a time keep their given order.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(keys, k => k.time));
        }

        public float Evaluate(float time)
        {
            int n = keyList.Length;
            if (n == 0) return 0f;
            if (time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[n - 1].time) return keyList[n - 1].value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe lo = keyList[i - 1], hi = keyList[i];
            float span = hi.time - lo.time;
            if (span <= 0f) return hi.value;
            return lo.value + (hi.value - lo.value) * ((time - lo.time) / span);
        }
    }
}
