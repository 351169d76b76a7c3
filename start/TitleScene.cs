// The title scene (build index 0), built in code as the Unity editor would have saved it. The objects that wake in
// it are GameManager, EventManager, LoadingScreen, GUIManager, StartScreen and SplashScreen with the references they
// need; each joins this builder as its class comes into the build (see README.md, "Not in the build yet").
using UnityEngine;

public static class TitleScene
{
    public static void Register() => Engine.AddScene("Title", Build);

    static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 1f, -10f);
    }
}
