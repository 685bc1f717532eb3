using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds a mini-game's scene under its scene object in the menu scene, as the Inspector would,
/// and plays the host's part: the round starts from the character's cloud and ends in LevelDone.
/// </summary>
public abstract class MiniGameTest : MenuTest
{
    protected GameObject Scene;
    protected readonly StageLog Stages = new StageLog();

    /// <summary>Hears each stage the manager reaches.</summary>
    protected class StageLog : IStageChange
    {
        public readonly List<StageType> Reached = new List<StageType>();
        public StageType Current => Reached.LastOrDefault();

        public void OnStageChange(StageType stage) => Reached.Add(stage);
    }

    protected T Build<T>(ShopItemType game, params int[] progressToDone) where T : BaseSceneManager
    {
        Menu = new MenuScene();
        Menu.SceneHolder.LoadSceneIndex = Array.IndexOf(MenuScene.Games, game);
        Scene = Menu.SceneHolder.Scenes.First(s => s.Type == game).Scene;
        var manager = Scene.AddComponent<T>();
        manager.Stages = progressToDone.Select(p => new SceneStage { ProgressToDone = p }).ToList();
        manager.StageChangeList.Add(Stages);
        manager.SceneHolder = Menu.SceneHolder;
        manager.Character = Part("LevelEndCharacter");
        manager.Rays = Part("Rays");
        return manager;
    }

    protected T Part<T>(string name, Component parent = null) where T : Component =>
        MenuScene.Add<T>(name, parent != null ? parent.transform : Scene.transform);

    protected GameObject Part(string name, Component parent = null, bool active = true)
    {
        var part = Part<Transform>(name, parent).gameObject;
        part.SetActive(active);
        return part;
    }

    protected Collider2D Collider(string name, string tag, Component parent = null)
    {
        var collider = Part<BoxCollider2D>(name, parent);
        collider.tag = tag;
        return collider;
    }

    /// <summary>A template that the code copies: inactive, as a prefab in a scene is.</summary>
    protected GameObject Template(string name, Component parent = null) => Part(name, parent, false);

    /// <summary>A template that the hand brings: it rests on the hand by its sprite's size.</summary>
    protected GameObject HandItem(string name)
    {
        var item = Template(name);
        item.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return item;
    }

    /// <summary>Grows an item a little while it is held.</summary>
    protected static AnimationCurveBehaviour Grow(GameObject item)
    {
        var grow = item.AddComponent<AnimationCurveBehaviour>();
        grow.Type = AnimationCurveType.Scale;
        grow.Origin = Vector3.one;
        grow.Target = Vector3.one * 1.2f;
        grow.Duration = 0.3f;
        grow.IsBlockInput = false;
        return grow;
    }

    /// <summary>The copies of a template that are in the scene now.</summary>
    protected static List<GameObject> Copies(string template) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == template + "(Clone)").Select(t => t.gameObject).ToList();

    protected static void Trigger(Component target, Component other, string message = "OnTriggerEnter2D") =>
        target.gameObject.SendMessage(message, other.GetComponent<Collider2D>());

    protected ProgressBarBehaviour ProgressBar()
    {
        var bar = Part<ProgressBarBehaviour>("ProgressBar");
        bar.MaskTransform = Part<Transform>("Mask", bar);
        bar.AnimationCurveBehaviour = bar.gameObject.AddComponent<AnimationCurveBehaviour>();
        return bar;
    }

    protected HandController Hand() => Hand(Scene.transform);

    /// <summary>The host says the hand's animation has stopped playing.</summary>
    protected static void HandAnimationEnds(HandController hand)
    {
        hand.GetComponent<Animation>().Stop();
        Host.Run(0.1f);
    }

    /// <summary>A draggable item that goes back to where it was picked up when dropped elsewhere.</summary>
    protected DragBehaviour Draggable(GameObject item, DropzoneType type)
    {
        item.AddComponent<BoxCollider2D>();
        var drag = item.AddComponent<DragBehaviour>();
        drag.Type = type;
        drag.IsReturnOnFail = true;
        return drag;
    }

    /// <summary>A Move to a point at a brisk speed.</summary>
    protected static Move Mover(GameObject item, Vector3 to)
    {
        var move = item.AddComponent<Move>();
        move.MovePosition = to;
        move.Speed = 5f;
        return move;
    }

    /// <summary>The hose that the hand leaves: dragged over what it waters, then sent off.</summary>
    protected Reset Hose(out Collider2D water)
    {
        var hose = Part<Reset>("Hose");
        hose.IsDisableOnReset = true;
        Draggable(hose.gameObject, DropzoneType.Ignore);
        Mover(hose.gameObject, new Vector3(4f, 0f, -3f));
        water = Collider("Water", "Water", hose);
        return hose;
    }

    /// <summary>Holds the water over each target until its animator is in the tagged state.</summary>
    protected static void WaterEach<T>(GameObject hose, Collider2D water, IEnumerable<T> targets, Func<T, Animator> animator, string state) where T : Component
    {
        Host.BeginDrag(hose);
        foreach (var target in targets)
        {
            Host.DragTo(target.transform.position);
            Trigger(target, water);
            Host.Run(0.5f);
            Host.SetAnimatorState(animator(target), state);
            Host.Run(0.6f);
            Trigger(target, water, "OnTriggerExit2D");
        }
        Host.EndDrag();
    }

    /// <summary>A pest that flies in when it shows and is sent back by a click (LadyBird).</summary>
    protected Reset Flyer(string name, BaseSceneManager manager, Vector3 from, Vector3 to)
    {
        var pest = Part<Reset>(name);
        pest.transform.position = from;
        pest.IsDisableOnReset = true;
        var flight = pest.gameObject.AddComponent<LadyBird>();
        flight.SceneManager = manager;
        flight.Reset = pest;
        flight.MoveScript = Mover(pest.gameObject, to);
        flight.MoveScript.IsMoveOnEnable = true;
        flight.MoveScript.IsBlockInput = false;
        pest.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(flight.Return);
        return pest;
    }

    /// <summary>The shovel that the hand brings: it digs while held over a hole and throws over an earth pile.</summary>
    protected Shovel Shovel(Transform dropParent, Vector3 rest)
    {
        var item = HandItem("Shovel");
        var shovel = item.AddComponent<Shovel>();
        shovel.Collider2D = item.AddComponent<BoxCollider2D>();
        shovel.Animator = item.AddComponent<Animator>();
        shovel.DragBehaviour = Draggable(item, DropzoneType.Ignore);
        shovel.DragBehaviour.Parent = dropParent;
        shovel.DragBehaviour.OnBeginDragEvent.AddListener(() => shovel.Drag(true));
        shovel.DragBehaviour.OnEndDragEvent.AddListener(() => shovel.Drag(false));
        shovel.MoveScript = Mover(item, rest);
        shovel.EndMoveScript = Mover(item, new Vector3(-4f, rest.y, rest.z));
        shovel.EarthHint = new GameObject[0];
        return shovel;
    }

    /// <summary>Digs the hole until the shovel is full of dirt, throws it on the pile and waits for the throw.</summary>
    protected static void DigAndThrow(Shovel shovel, Component hole, Component pile)
    {
        Host.Run(1f);
        Host.BeginDrag(shovel.gameObject);
        Host.DragTo(hole.transform.position);
        Trigger(shovel, hole);
        Host.Run(0.2f);
        Host.SetAnimatorState(shovel.Animator, "Dirt");
        Host.Run(0.3f);
        Host.DragTo(pile.transform.position);
        Trigger(shovel, pile);
        Host.Run(0.6f);
        Host.EndDrag();
        Host.SetAnimatorState(shovel.Animator, "Idle");
        Assert.False(shovel.gameObject.activeSelf);
        Host.Run(3.1f);
    }

    /// <summary>The basket that comes for the harvest and leaves with it at the level's end.</summary>
    protected Basket Basket(BaseSceneManager manager, int slots)
    {
        var basket = Part<Basket>("Basket");
        basket.transform.position = new Vector3(4f, -0.6f, -3f);
        basket.Reset = basket.gameObject.AddComponent<Reset>();
        basket.Reset.IsDisableOnReset = true;
        basket.Dropzone = basket.gameObject.AddComponent<Dropzone>();
        basket.Dropzone.UseDropPosition = false;
        var move = basket.gameObject.AddComponent<Move>();
        move.Speed = 5f;
        move.MovePosition = new Vector3(4f, -0.6f, -3f);
        basket.Arrow = Part("Arrow", basket, false);
        basket.MovePosition = Part<Transform>("BasketTop", basket);
        basket.MovePosition.localPosition = new Vector3(0f, 0.4f, 0f);
        basket.Items = Enumerable.Range(0, slots).Select(i => Part<Reset>("Slot" + i, basket)).ToList();
        basket.SceneManager = manager;
        manager.Basket = basket.Reset;
        return basket;
    }

    /// <summary>Drags each item into the basket and waits until it has flown in.</summary>
    protected static void IntoBasket(Basket basket, IEnumerable<GameObject> items)
    {
        foreach (var item in items.ToList())
        {
            Host.Drag(item, basket.transform.position, basket.gameObject);
            Host.Run(0.8f);
        }
    }

    /// <summary>The round starts as a child starts it: Play, then the character's cloud opens the scene.</summary>
    protected void Enter()
    {
        foreach (var reset in Scene.GetComponentsInChildren<Reset>(true)) reset.OnValidate();
        Menu.Activate();
        Click("PlayButton");
        Host.Run(6f);
        Click(Menu.SceneHolder.CurrentScene.Character.Cloud.name);
        Host.Run(1.3f);
        Assert.True(Scene.activeSelf);
        Assert.Empty(Stages.Reached);
        Host.Run(1f);
        Assert.Equal(StageType.Stage1, Stages.Current);
    }

    /// <summary>After the last stage the level ends: the coins are added and saved and the next scene is current.</summary>
    protected void AssertLevelDone(int stages)
    {
        Assert.Equal(Enumerable.Range(0, stages).Select(i => (StageType)i).Append(StageType.LevelEnd), Stages.Reached);
        var game = Menu.SceneHolder.CurrentScene.Type;
        Host.Run(18f);
        Assert.InRange(Menu.ShopManager.CurrentCoins, 5, 10);
        Assert.Equal(Menu.ShopManager.CurrentCoins, PlayerPrefs.GetInt("Coins"));
        Assert.False(Scene.activeSelf);
        Assert.Equal("menu", Menu.Screen());
        Assert.Equal(MenuScene.Games[(Array.IndexOf(MenuScene.Games, game) + 1) % MenuScene.Games.Length], Menu.SceneHolder.CurrentScene.Type);
        Assert.False(GeneralSettings.IsBlockInput);
        Assert.DoesNotContain("Exception:", Log.ToString());
    }
}
