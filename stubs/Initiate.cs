// Stand-in for the bought scene-fade asset: the fade is the renderer's part, so it only loads the scene.
using UnityEngine;

public static class Initiate
{
    public static void Fade(string scene, Color color, float speed) => Application.LoadLevelAsync(scene);
}
