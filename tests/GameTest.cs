using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean engine, with its own PlayerPrefs file and a fixed random seed, and
/// builds the objects that a scene would hold.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.txt");

    /// <summary>What the game logged, and the sounds it played, during the test.</summary>
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Log);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", PrefsFile);
        Restart();
    }

    /// <summary>A new start of the program: the engine and the game's static state anew, PlayerPrefs kept.</summary>
    protected static void Restart()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        GeneralSettings.IsBlockInput = false;
        GeneralSettings.ScreenDifference = 0f;
        BorderFit.PositionX = 0f;
    }

    public void Dispose()
    {
        Host.Reset();
        File.Delete(PrefsFile);
    }

    /// <summary>The main camera as the scenes have it: orthographic, the screen two units high.</summary>
    protected static Camera MainCamera()
    {
        var camera = New<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographicSize = 1f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }

    /// <summary>Sets a private [SerializeField] field, as the Inspector does.</summary>
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>The helper hand under an inactive parent: it shows and hides through its two clips, and stays inactive.</summary>
    protected static HandController Hand(Component parent)
    {
        var animation = New<AnimationBehaviour>("Hand", parent);
        animation.gameObject.AddComponent<Animation>();
        animation.Animations = new[] { new AnimationClip { name = "HandIn" }, new AnimationClip { name = "HandOut" } };
        var hand = animation.gameObject.AddComponent<HandController>();
        hand.ItemPosition = New<Transform>("ItemPosition", hand);
        Set(hand, "_transform", hand.transform);
        Set(hand, "_spriteRenderer", hand.gameObject.AddComponent<SpriteRenderer>());
        Set(hand, "_animationBehaviour", animation);
        hand.gameObject.SetActive(false);
        return hand;
    }

    /// <summary>A new object with the component, under the parent when one is given.</summary>
    protected static T New<T>(string name, Component parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        if (parent != null) gameObject.transform.SetParent(parent.transform, false);
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }
}
