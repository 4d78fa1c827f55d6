// The host's part: the level scenes (placeholder until written).
namespace Example
{
    public static class LevelScene
    {
        public static void Build(int level) { }
    }
}
