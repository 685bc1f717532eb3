/*
 * Builds the menu scene's whole object tree in code under one inactive root, adds the manager,
 * button and slide components, and sets the cross-references that SceneHolder, ShopManager and
 * FarmManager read. Clickable objects get a MouseDownBehaviour whose MouseDown event runs the
 * handler, and sliding objects are AnimationCurveBehaviours given an origin and a target position.
 * All wiring is done while the root is inactive, so every reference is set before any object goes
 * active. Activate must be called once after construction. Screen then infers what is showing from
 * which mini-game object is active, the panels' positions and the camera's position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The menu scene as Unity would load it: its objects are built inactive, wired as the Inspector
/// would wire them, then activated. Each mini-game's scene object stays empty here.
/// </summary>
public class MenuScene
{
    /// <summary>
    /// The order of this array sets the order of the basket contents, the product shop items and
    /// SceneHolder.Scenes, since each of them is built by iterating over it.
    /// </summary>
    public static readonly ShopItemType[] Games =
    {
        ShopItemType.Carrot, ShopItemType.Apple, ShopItemType.Sunflower, ShopItemType.Tomatoes, ShopItemType.Milk,
        ShopItemType.Eggs, ShopItemType.Fish, ShopItemType.Honey, ShopItemType.Wool
    };

    public static readonly Vector3 SceneCameraPosition = new Vector3(0f, 0f, -10f);
    /// <summary>
    /// Screen reports "menu" only when the camera sits exactly here; any other position, including
    /// SceneCameraPosition where the camera starts, reads as "start screen".
    /// </summary>
    public static readonly Vector3 MenuCameraPosition = new Vector3(0f, -2.5f, -10f);

    public GameObject Root;
    public SceneHolder SceneHolder;
    public GameManager GameManager;
    public SoundManager SoundManager;
    public ShopManager ShopManager;
    public FarmManager FarmManager;
    public Camera Camera;

    /// <summary>Builds the scene, inactive; Activate wakes it as a loaded scene.</summary>
    public MenuScene()
    {
        Root = new GameObject("Menu");
        // Every child added below inherits this inactive state, which lets the constructor finish
        // all of its assignments first.
        Root.SetActive(false);
        var root = Root.transform;

        Camera = Add<Camera>("Main Camera", root);
        Camera.tag = "MainCamera";
        Camera.orthographicSize = 1f;
        Camera.transform.position = SceneCameraPosition;

        GameManager = Add<GameManager>("GameManager", root);
        // SoundManager shares GameManager's GameObject instead of getting a child of its own; its
        // audio sources are children of that object.
        SoundManager = GameManager.gameObject.AddComponent<SoundManager>();
        GameManager.SoundManager = SoundManager;
        SoundManager.BackgroundAudio = Add<AudioSource>("BackgroundAudio", GameManager.transform);
        SoundManager.RepeatAudioSource = Add<AudioSource>("RepeatAudio", GameManager.transform);
        SoundManager.AudioSources = Enumerable.Range(0, 5).Select(i => Add<AudioSource>("Audio" + i, GameManager.transform)).ToList();
        SoundManager.Path = "Sounds";
        // Sound names are read from disk at Resources/Sounds/<SoundType> under the program's base
        // directory, with one holder per SoundType value. Directory.GetFiles throws if any of
        // those folders is missing. Names are stored without extension and sorted, so a file
        // Pop.wav is listed as Pop.
        var sounds = Path.Combine(AppContext.BaseDirectory, "Resources", SoundManager.Path);
        SoundManager.Holders = Enum.GetValues<SoundType>().Select(type => new SoundHolder
        {
            Type = type,
            Folder = type.ToString(),
            Sounds = Directory.GetFiles(Path.Combine(sounds, type.ToString())).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList()
        }).ToList();

        var curves = Add<CurvesHolder>("CurvesHolder", root);
        // Every curve type gets the same straight line from (0,0) to (1,1), so any motion driven
        // by these curves advances evenly.
        curves.Curves = Enum.GetValues<CurveType>().Select(type => new CurveItem { Type = type, Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f) }).ToList();

        var cameraManager = Add<CameraManager>("CameraManager", root);
        cameraManager.SceneCameraPosition = SceneCameraPosition;
        cameraManager.MenuCameraPosition = MenuCameraPosition;

        var fade = Add<Fade>("Fade", root);
        fade.FadeTexture = new Texture2D();
        fade.RaycastBlock = new GameObject("RaycastBlock");
        fade.RaycastBlock.transform.SetParent(fade.transform);
        fade.RaycastBlock.SetActive(false);

        SceneHolder = Add<SceneHolder>("SceneHolder", root);
        ShopManager = Add<ShopManager>("Shop", root);
        ShopManager.Parent = ShopManager.transform;
        ShopManager.SceneHolder = SceneHolder;
        FarmManager = Add<FarmManager>("Farm", root);
        FarmManager.SceneHolder = SceneHolder;
        FarmManager.ShopManager = ShopManager;
        // Farm and shop each hold a reference to the other, and both must be set before
        // activation.
        ShopManager.FarmManager = FarmManager;

        var mainScene = new GameObject("MainScene");
        mainScene.transform.SetParent(root);
        SceneHolder.MainScene = mainScene;
        SceneHolder.CameraManager = cameraManager;
        SceneHolder.Fade = fade;
        SceneHolder.ShopManager = ShopManager;
        SceneHolder.FarmManager = FarmManager;
        SceneHolder.LoadSceneIndex = 0;

        // The start screen's buttons leave when Play is clicked; the menu's come in then.
        SceneHolder.PlayButton = Button<AnimationCurveBehaviour>("PlayButton", root, SceneHolder.OnPlayClick);
        SceneHolder.PlayButtonAnimator = SceneHolder.PlayButton.gameObject.AddComponent<Animator>();
        // Start-screen buttons begin at their origin near the centre and leave towards the target.
        // For example, LeftButtons moves from x = -1.5 out to x = -4.
        SceneHolder.LeftButtons = Slide(Add<AnimationCurveBehaviour>("LeftButtons", root), new Vector3(-1.5f, 0f, -1f), new Vector3(-4f, 0f, -1f));
        SceneHolder.RightButtons = Slide(Add<AnimationCurveBehaviour>("RightButtons", root), new Vector3(1.5f, 0f, -1f), new Vector3(4f, 0f, -1f));
        Slide(SceneHolder.PlayButton, new Vector3(0f, -0.5f, -1f), new Vector3(0f, -2f, -1f));
        // The Rate and Site buttons pass a null handler because their click method lives on the
        // component that Button creates, so the listener can only be added afterwards.
        var rate = Button<Rate>("RateButton", SceneHolder.RightButtons.transform, null);
        rate.GetComponent<MouseDownBehaviour>().MouseDown.AddListener(rate.RateUs);
        var site = Button<OpenURL>("SiteButton", SceneHolder.RightButtons.transform, null);
        site.GetComponent<MouseDownBehaviour>().MouseDown.AddListener(site.Open);
        // A Transform is used where the button needs no script of its own; Add then only creates
        // and names the object.
        Button<Transform>("ExitButton", SceneHolder.LeftButtons.transform, GameManager.Exit);

        // Hidden places these menu buttons at their off-screen target, so they come into view by
        // sliding back to the origin. ReturnToStartButton waits at x = -4 and arrives at x = -1.5.
        SceneHolder.ReturnToStartButton = Hidden(Button<AnimationCurveBehaviour>("ReturnToStartButton", root, SceneHolder.OnReturnToStartClick), new Vector3(-1.5f, 0.8f, -1f), new Vector3(-4f, 0.8f, -1f));
        SceneHolder.ShopButton = Hidden(Button<AnimationCurveBehaviour>("ShopButton", root, FarmManager.OnShopClick), new Vector3(1.5f, 0.8f, -1f), new Vector3(4f, 0.8f, -1f));
        FarmManager.ShopButtonSpriteRenderer = SceneHolder.ShopButton.gameObject.AddComponent<SpriteRenderer>();
        FarmManager.ShopSprite = new Sprite { name = "Shop" };
        FarmManager.BearSprite = new Sprite { name = "Bear" };
        // The shop button first shows the Shop sprite; BearSprite is held for FarmManager to
        // switch to.
        FarmManager.ShopButtonSpriteRenderer.sprite = FarmManager.ShopSprite;
        // The coins display waits above the view at y = 2 and comes down to y = 0.8. Its own
        // transform also serves as CoinsMovePosition, the point coins move to.
        SceneHolder.SceneCoins = Hidden(Button<AnimationCurveBehaviour>("SceneCoins", root, FarmManager.OnCoinsClick), new Vector3(0.5f, 0.8f, -1f), new Vector3(0.5f, 2f, -1f));
        ShopManager.MainSceneCoinsText = SceneHolder.SceneCoins.gameObject.AddComponent<TextMesh>();
        SceneHolder.CoinsMovePosition = SceneHolder.SceneCoins.transform;
        SceneHolder.ReturnButton = Button<Transform>("ReturnButton", root, SceneHolder.OnReturnClick).gameObject;
        SceneHolder.ReturnButton.SetActive(false);
        SceneHolder.StartSceneButton = new GameObject("StartSceneButton");
        SceneHolder.StartSceneButton.transform.SetParent(mainScene.transform);

        SceneHolder.Coin = Add<AnimationCurveBehaviour>("Coin", root);
        // The coin object starts inactive.
        SceneHolder.Coin.gameObject.SetActive(false);

        var basketHolder = new GameObject("BasketHolder");
        basketHolder.transform.SetParent(mainScene.transform);
        SceneHolder.Basket = Add<MenuBasket>("MenuBasket", basketHolder.transform);
        SceneHolder.Basket.MoveScript = SceneHolder.Basket.gameObject.AddComponent<Move>();
        SceneHolder.Basket.MoveScript.Speed = 3f;
        // Each game gets one content child in the basket, named for example CarrotInBasket. The
        // basket itself is then deactivated.
        SceneHolder.Basket.ContentItems = Games.Select(type => new BaksetItem { Type = type, Content = Add<Transform>(type + "InBasket", SceneHolder.Basket.transform).gameObject }).ToList();
        SceneHolder.Basket.gameObject.SetActive(false);

        // Each game gets an empty, inactive scene object directly under the root, such as
        // CarrotScene, and a Character under MainScene.
        SceneHolder.Scenes = Games.Select(type => new SceneHolderItem
        {
            Type = type,
            Scene = Scene(type + "Scene", root),
            Character = Character(type + "Character", mainScene.transform)
        }).ToList();

        Shop(root);
        Farm(mainScene.transform);
        // includeInactive is true because the whole tree is still inactive at this point; without
        // it no Reset component would be found.
        foreach (var reset in Root.GetComponentsInChildren<Reset>(true)) reset.OnValidate();
    }

    /// <summary>
    /// The shop's pages (coins, products, decorations), each item clicked through its
    /// MouseDownBehaviour, the close and page buttons, and the buy-coins screen.
    /// </summary>
    private void Shop(Transform root)
    {
        var shop = ShopManager;
        // The shop panel starts at y = 3 above the view and slides down to (0, 0, -5). Screen
        // reports "shop" only while the panel sits exactly at that target.
        shop.Shop = Slide(Add<AnimationCurveBehaviour>("ShopPanel", shop.transform), new Vector3(0f, 3f, -5f), new Vector3(0f, 0f, -5f));
        shop.Shop.transform.position = shop.Shop.Origin;
        shop.Background = Add<Disolve>("ShopBackground", shop.transform);
        // The dissolve background uses a single SpriteRenderer on its own object.
        shop.Background.Sprites = new[] { shop.Background.gameObject.AddComponent<SpriteRenderer>() };
        shop.CurrentCoinsText = Add<TextMesh>("ShopCoins", shop.Shop.transform);
        shop.ShopScroll = Add<ShopScroll>("ShopContainer", shop.Shop.transform);
        shop.Container = shop.ShopScroll.transform;
        Button<Transform>("ShopClose", shop.Shop.transform, shop.Close);
        Button<Transform>("ShopLeft", shop.Shop.transform, shop.MoveLeft);
        Button<Transform>("ShopRight", shop.Shop.transform, shop.MoveRight);

        var pages = new[] { "CoinsPage", "ProductsPage", "FarmPage" };
        shop.Contents = pages.Select((name, i) => Add<Transform>(name, shop.Container)).ToList();
        for (var i = 0; i < pages.Length; i++)
        {
            // Copying i is needed because the lambda below captures the variable, not its value.
            // Capturing i directly would make every tab call ChangeContent(3) once the loop has
            // ended.
            var index = i;
            // Pages sit side by side 2.5 units apart: CoinsPage at x = 0, ProductsPage at x = 2.5
            // and FarmPage at x = 5.
            shop.Contents[i].localPosition = new Vector3(2.5f * i, 0f, 0f);
            // Tab names are derived from the page names: CoinsTab, ProductsTab and FarmTab.
            Button<Transform>(pages[i].Replace("Page", "Tab"), shop.Shop.transform, () => shop.ChangeContent(index));
        }

        ShopItem(shop.Contents[0], "Coins5Ad", ShopItemType.Coin, CyraTo.Enums.BuyMoney.buymoney_5, 5);
        ShopItem(shop.Contents[0], "Coins10", ShopItemType.Coin, CyraTo.Enums.BuyMoney.buymoney_10, 10);
        ShopItem(shop.Contents[0], "Coins25", ShopItemType.Coin, CyraTo.Enums.BuyMoney.buymoney_25, 25);
        ShopItem(shop.Contents[0], "Coins50", ShopItemType.Coin, CyraTo.Enums.BuyMoney.buymoney_50, 50);
        ShopItem(shop.Contents[0], "Coins100", ShopItemType.Coin, CyraTo.Enums.BuyMoney.buymoney_100, 100);
        // Product items use identifier 0 and cost 3.
        foreach (var type in Games) ShopItem(shop.Contents[1], "Buy" + type, type, 0, 3);
        foreach (var type in Decorations.Keys)
        {
            for (var variant = 0; variant < 2; variant++)
            {
                // Each decoration gets two items, and the variant number cast to BuyMoney serves
                // as its identifier. Fence, for example, gives BuyFence0 and BuyFence1, each
                // costing 10 and flagged permanent; five decorations give ten items.
                ShopItem(shop.Contents[2], $"Buy{type}{variant}", type, (CyraTo.Enums.BuyMoney)variant, 10).IsPermanent = true;
            }
        }

        // The buy-coins screen sits under the root rather than under the shop, and Screen checks
        // it before the shop. It starts at y = 3 and slides down to (0, 0, -6).
        shop.BuyCoinsScreen = Slide(Add<AnimationCurveBehaviour>("BuyCoinsScreen", root), new Vector3(0f, 3f, -6f), new Vector3(0f, 0f, -6f));
        shop.BuyCoinsScreen.transform.position = shop.BuyCoinsScreen.Origin;
        shop.BuyCoinsScreenBackground = Add<Disolve>("BuyCoinsBackground", shop.BuyCoinsScreen.transform);
        shop.BuyCoinsScreenBackground.Sprites = new[] { shop.BuyCoinsScreenBackground.gameObject.AddComponent<SpriteRenderer>() };
        // This single item uses the same identifier and cost as the Coins5Ad item on the coins
        // page.
        ShopItem(shop.BuyCoinsScreen.transform, "AdCoins", ShopItemType.Coin, CyraTo.Enums.BuyMoney.buymoney_5, 5);
        Button<Transform>("BuyCoinsClose", shop.BuyCoinsScreen.transform, shop.CloseBuyCoinsScreen);
    }

    private ShopItem ShopItem(Transform page, string name, ShopItemType type, CyraTo.Enums.BuyMoney identifier, int cost)
    {
        // The click is routed to the item's own OnClick, and a child named <name>Price is created
        // as its Button object.
        var item = Button<ShopItem>(name, page, null);
        item.GetComponent<MouseDownBehaviour>().MouseDown.AddListener(item.OnClick);
        item.ShopManager = ShopManager;
        item.Type = type;
        item.s_identifier = identifier;
        item.ItemCost = cost;
        item.Text = item.gameObject.AddComponent<TextMesh>();
        item.Button = Add<Transform>(name + "Price", item.transform).gameObject;
        return item;
    }

    /// <summary>The shop's decorations and the farm item each one changes.</summary>
    public static readonly Dictionary<ShopItemType, FarmItemType> Decorations = new Dictionary<ShopItemType, FarmItemType>
    {
        { ShopItemType.Fence, FarmItemType.Fence }, { ShopItemType.FarmHay, FarmItemType.Hay }, { ShopItemType.House, FarmItemType.House },
        { ShopItemType.Road, FarmItemType.Road }, { ShopItemType.Background, FarmItemType.Background }
    };

    /// <summary>The farm's decorations, each with its variants, its store-mode icon and line, and sparkle anchors.</summary>
    private void Farm(Transform mainScene)
    {
        // A prefab asset that the code copies without activating: active itself, under an inactive holder.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The particle template sits under the inactive Prefabs holder, so the template itself
        // never runs.
        FarmManager.ParticlePrefab = Add<ParticleSystem>("Sparkles", prefabs.transform).transform;
        // Items are laid out by their index in Decorations.Values, at x = -2 + i; five entries
        // span x = -2 to 2.
        FarmManager.FarmItems = Decorations.Values.Select((type, i) =>
        {
            var renderer = Add<SpriteRenderer>("Farm" + type, mainScene);
            renderer.transform.position = new Vector3(-2f + i, -2f, -0.5f);
            // Clicking a decoration's icon switches the shop to page 2, the FarmPage.
            var icon = Button<SpriteRenderer>(type + "Icon", renderer.transform, () => ShopManager.ChangeContent(2));
            // The icon rises 0.6 units above its decoration, with its duration shortened to 0.5.
            var rise = Slide(icon.gameObject.AddComponent<AnimationCurveBehaviour>(), renderer.transform.position, renderer.transform.position + new Vector3(0f, 0.6f, 0f));
            rise.Duration = 0.5f;
            icon.gameObject.AddComponent<LineRenderer>();
            return new FarmItem
            {
                Type = type,
                SpriteRenderer = renderer,
                Sprites = Enumerable.Range(0, 2).Select(v => new Sprite { name = $"{type}{v}" }).ToList(),
                ParticlesPositions = new[] { Add<Transform>(type + "Sparkles", renderer.transform) },
                Icon = new Sprite { name = type + "Icon" },
                IconSpriteRenderer = icon
            };
        }).ToList();
    }

    /// <summary>Activates the scene as Unity does once it is loaded, and runs its first frame.</summary>
    public MenuScene Activate()
    {
        Root.SetActive(true);
        Host.Frame();
        return this;
    }

    /// <summary>What the screen shows: a mini-game, the buy-coins screen, the shop, the menu or the start screen.</summary>
    public string Screen()
    {
        // The checks run in a fixed order: an active mini-game object wins, then the buy-coins
        // screen at its target, then an active shop at its target, and finally the camera
        // position.
        var scene = SceneHolder.Scenes.FirstOrDefault(s => s.Scene.activeInHierarchy);
        if (scene != null) return scene.Type.ToString();
        if (ShopManager.BuyCoinsScreen.transform.position == ShopManager.BuyCoinsScreen.Target) return "buy coins";
        if (ShopManager.gameObject.activeInHierarchy && ShopManager.Shop.transform.position == ShopManager.Shop.Target) return "shop";
        return Camera.transform.position == MenuCameraPosition ? "menu" : "start screen";
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        // Checking GetComponent first matters because every new GameObject already has a
        // Transform. As a result, Add<Transform> returns that existing Transform instead of adding
        // a second one.
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    /// <summary>An object with a MouseDownBehaviour whose MouseDown calls what the button is for.</summary>
    public static T Button<T>(string name, Transform parent, UnityAction onClick) where T : Component
    {
        var button = Add<T>(name, parent);
        var mouseDown = button.gameObject.AddComponent<MouseDownBehaviour>();
        // A null handler adds no listener, so callers can attach one later.
        if (onClick != null) mouseDown.MouseDown.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The object is placed at its origin straight away, so it starts visible at the origin.
    /// </summary>
    private static AnimationCurveBehaviour Slide(AnimationCurveBehaviour slide, Vector3 origin, Vector3 target)
    {
        slide.Origin = origin;
        slide.Target = target;
        slide.transform.position = origin;
        return slide;
    }

    /// <summary>
    /// Hidden stores the same origin and target as Slide but starts the object at the target.
    /// </summary>
    private static AnimationCurveBehaviour Hidden(AnimationCurveBehaviour slide, Vector3 origin, Vector3 target)
    {
        Slide(slide, origin, target);
        slide.transform.position = target;
        return slide;
    }

    /// <summary>
    /// The scene object is left empty and inactive; Screen names its game once it becomes active.
    /// </summary>
    private static GameObject Scene(string name, Transform parent)
    {
        var scene = new GameObject(name);
        scene.transform.SetParent(parent);
        scene.SetActive(false);
        return scene;
    }

    private Character Character(string name, Transform parent)
    {
        var character = Add<Character>(name, parent);
        character.CharacterAnimator = character.gameObject.AddComponent<Animator>();
        character.MoveScript = character.gameObject.AddComponent<Move>();
        character.MoveScript.Speed = 3f;
        character.MoveScript.OnMoveDone.AddListener(character.OnMoveDone);
        // Clicking the cloud calls SceneHolder.OpenScene, and the cloud starts hidden.
        character.Cloud = Button<Transform>(name + "Cloud", character.transform, SceneHolder.OpenScene).gameObject;
        character.Cloud.SetActive(false);
        character.StartPosition = new Vector3(-3f, -2.8f, -1f);
        character.NextLevelPosition = new Vector3(-3f, -2.8f, -1f);
        // NextLevelPosition equals StartPosition, off to the left at x = -3. The character enters
        // at x = 0 and leaves towards x = 3.
        character.StartLevelPosition = new Vector3(0f, -2.8f, -1f);
        character.EndPosition = new Vector3(3f, -2.8f, -1f);
        character.BasketPosition = Add<Transform>(name + "BasketPosition", character.transform);
        character.BasketPosition.localPosition = new Vector3(0.3f, 0f, -0.1f);
        character.CoinParticles = Add<ParticleSystem>(name + "Coins", character.transform);
        character.CoinParticles.gameObject.SetActive(false);
        character.StartMoveSound = "SheepMove";
        character.EndMoveSound = "MagicShort";
        character.transform.position = character.StartPosition;
        // The character starts inactive at StartPosition.
        character.gameObject.SetActive(false);
        return character;
    }
}
