using UnityEngine;

/// <summary>Tests that play the menu scene as the start loads it.</summary>
public abstract class MenuTest : GameTest
{
    protected MenuScene Menu;

    protected MenuScene Start()
    {
        Menu = new MenuScene().Activate();
        return Menu;
    }

    protected static void Click(string name)
    {
        Host.Click(GameObject.Find(name));
        Host.Frame();
    }

    /// <summary>From the start screen to the menu, with the first scene's character in.</summary>
    protected MenuScene Play()
    {
        Start();
        Click("PlayButton");
        Host.Run(6f);
        return Menu;
    }

    protected AudioSource Source(int index) => Menu.SoundManager.AudioSources[index];
}
