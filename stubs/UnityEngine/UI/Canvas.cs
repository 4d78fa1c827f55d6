// Stand-in for UnityEngine.Canvas and CanvasGroup: a UI root, and a group's alpha.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
