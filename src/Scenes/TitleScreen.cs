using UnityEngine;

/// <summary>
/// The TitleScreen scene: the game's title and a Play button that loads the Game scene.
/// </summary>
public static class TitleScreen
{
    public static void Build()
    {
        SceneBuilder.AddText("Title", null, "Elemental Cards");
        GoToScene goToScene = SceneBuilder.Add<GoToScene>("SceneLoader", null);
        SceneBuilder.AddButton("Play", null, "Play", () => goToScene.GoTo("Game"));
    }
}
