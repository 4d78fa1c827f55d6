// Stand-in for UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: keys blended linearly.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        private GradientColorKey[] colorKeyList =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f)
        };

        private GradientAlphaKey[] alphaKeyList =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f)
        };

        // Getters hand out copies, as Unity does; keys are kept sorted by time.
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])colorKeyList.Clone(); }
            set { colorKeyList = SortedColors(value); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])alphaKeyList.Clone(); }
            set { alphaKeyList = SortedAlphas(value); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            colorKeyList = SortedColors(colorKeys);
            alphaKeyList = SortedAlphas(alphaKeys);
        }

        static GradientColorKey[] SortedColors(GradientColorKey[] keys)
        {
            if (keys == null) return new GradientColorKey[0];
            // A stable sort, so keys sharing a time keep their given order.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(keys, k => k.time));
        }

        static GradientAlphaKey[] SortedAlphas(GradientAlphaKey[] keys)
        {
            if (keys == null) return new GradientAlphaKey[0];
            // A stable sort, so keys sharing a time keep their given order.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(keys, k => k.time));
        }

        // The colour at 'time': RGB from the colour keys and alpha from the alpha keys, each
        // blended between the two keys around 'time' and held at the first or last key outside them.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = colorKeyList.Length;
            if (n > 0)
            {
                if (time <= colorKeyList[0].time) c = colorKeyList[0].color;
                else if (time >= colorKeyList[n - 1].time) c = colorKeyList[n - 1].color;
                else
                {
                    int i = 1;
                    while (colorKeyList[i].time < time) i++;
                    GradientColorKey lo = colorKeyList[i - 1], hi = colorKeyList[i];
                    float span = hi.time - lo.time;
                    c = span > 0f ? Color.Lerp(lo.color, hi.color, (time - lo.time) / span) : hi.color;
                }
            }

            float alpha = 1f;
            int m = alphaKeyList.Length;
            if (m > 0)
            {
                if (time <= alphaKeyList[0].time) alpha = alphaKeyList[0].alpha;
                else if (time >= alphaKeyList[m - 1].time) alpha = alphaKeyList[m - 1].alpha;
                else
                {
                    int i = 1;
                    while (alphaKeyList[i].time < time) i++;
                    GradientAlphaKey lo = alphaKeyList[i - 1], hi = alphaKeyList[i];
                    float span = hi.time - lo.time;
                    alpha = span > 0f ? Mathf.Lerp(lo.alpha, hi.alpha, (time - lo.time) / span) : hi.alpha;
                }
            }

            c.a = alpha;
            return c;
        }
    }
}
