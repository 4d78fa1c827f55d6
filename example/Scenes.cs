// The host's part: the scenes of the build, registered with the stand-in by index and name as
// the build settings would list them: scene 0 is the menu, 1 to 5 the five locations' levels.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public static readonly string[] LevelNames = { "Level1", "Level2", "Level3", "Level4", "Level5" };

        public static void Register(string promoList)
        {
            Host.RegisterScene(0, "Menu", () => MenuScene.Build(promoList));
            for (int i = 0; i < LevelNames.Length; i++)
            {
                int level = i;
                Host.RegisterScene(i + 1, LevelNames[i], () => LevelScene.Build(level));
            }
        }
    }
}
