// The host's part: scene 0 (placeholder until written).
namespace Example
{
    public static class MenuScene
    {
        public static void Build(string promoList) { }
    }
}
