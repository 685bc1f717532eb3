/*
 * Plays one honey round over five stages. The smoker is dragged into place and clicked until all
 * ten bees are out, and each hive is opened. Each comb is turned in the small extractor, three
 * jars are filled at the big extractor, and the full jars go into the basket. The smoker, hives,
 * extractors and jars each report to one HoneySceneManager. A shared TrashHolder first holds the
 * dragged smoker and later the full jar copies. The assertions count the active bees before each
 * round and the jars that have left.
 */
using System.Linq;
using UnityEngine;

public class HoneyTests : MiniGameTest
{
    [Fact]
    public void ARoundOfHoneyGoesFromTheBeesToTheJarsInTheBasket()
    {
        var manager = Build<HoneySceneManager>(ShopItemType.Honey, 10, 3, 3, 3, 3);
        manager.Hand = Hand();
        manager.HandSkin = new Sprite { name = "Beekeeper" };
        manager.TrashHolder = Part<Transform>("Trash");
        manager.ProgressBar = ProgressBar();
        manager.Background2 = Part("Background2", null, false);
        var basket = Basket(manager, 3);

        // Ten bees start at (-3, 1, -3) and are turned off on reset. When enabled, bee i moves to
        // x = -1 + 0.2i on a row at y 0.3, so bee 9 stops at 0.8. On arrival it starts Fly with
        // radius 0.2.
        manager.Bees = Enumerable.Range(0, 10).Select(i =>
        {
            var bee = Part<Reset>("Bee" + i);
            bee.transform.position = new Vector3(-3f, 1f, -3f);
            bee.IsDisableOnReset = true;
            var fly = bee.gameObject.AddComponent<Fly>();
            fly.Radius = 0.2f;
            var move = bee.gameObject.AddComponent<Move>();
            move.IsMoveOnEnable = true;
            move.IsBlockInput = false;
            move.Speed = 5f;
            move.MovePosition = new Vector3(-1f + 0.2f * i, 0.3f, -3f);
            move.OnMoveDone.AddListener(fly.StartFly);
            return bee;
        }).ToList();

        // The smoker takes clicks, and it takes a drop of the in-hand smoker, which destroys the
        // dragged item before OnDrop runs. Its Move target (4, 0, -3) is where it is expected to
        // end once the bees are out.
        var smoker = Part<Smoker>("Smoker");
        smoker.SceneManager = manager;
        smoker.BeeList = manager.Bees;
        smoker.Smoke = Part<Disolve>("Smoke", smoker);
        smoker.MoveScript = smoker.gameObject.AddComponent<Move>();
        smoker.MoveScript.MovePosition = new Vector3(4f, 0f, -3f);
        smoker.MoveScript.Speed = 5f;
        smoker.SmokerSpriteRenderer = smoker.gameObject.AddComponent<SpriteRenderer>();
        smoker.SmokerSprite = new Sprite { name = "Smoker" };
        smoker.SmokerActiveSprite = new Sprite { name = "Smoking" };
        smoker.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(smoker.OnClick);
        var place = smoker.gameObject.AddComponent<Dropzone>();
        place.Type = DropzoneType.Smoker;
        place.UseDropPosition = false;
        place.OnDropEvent.AddListener(place.DestroyDragItem);
        place.OnDropEvent.AddListener(smoker.OnDrop);
        manager.Smoker = smoker;
        // The in-hand smoker fits only the Smoker dropzone and is parented to TrashHolder. The
        // first stage therefore picks it up as TrashHolder's first child.
        manager.HandItem = HandItem("SmokerInHand");
        Draggable(manager.HandItem, DropzoneType.Smoker).Parent = manager.TrashHolder;

        // Hives stand at x -1, 0 and 1 and pulse in a loop between scale 0.9 and 1.1. Each hive
        // holds a comb that is turned off on reset, and the comb's drag starts disabled.
        manager.Hives = Enumerable.Range(0, 3).Select(i =>
        {
            var hive = Part<Hive>("Hive" + i);
            hive.transform.position = new Vector3(-1f + i, 0f, -1f);
            hive.SceneManager = manager;
            hive.gameObject.AddComponent<BoxCollider2D>();
            hive.SpriteRenderer = hive.gameObject.AddComponent<SpriteRenderer>();
            hive.HiveSprite = new Sprite { name = "Hive" };
            hive.OpenHiveSprite = new Sprite { name = "OpenHive" };
            hive.ScaleScript = hive.gameObject.AddComponent<Scale>();
            hive.ScaleScript.IsLoop = true;
            hive.ScaleScript.MinSize = 0.9f;
            hive.ScaleScript.MaxSize = 1.1f;
            hive.ScaleScript.GrowFactor = 1f;
            hive.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(hive.OnClick);
            hive.HoneyComb = Part<Reset>("HoneyComb", hive);
            hive.HoneyComb.IsDisableOnReset = true;
            Draggable(hive.HoneyComb.gameObject, DropzoneType.All).enabled = false;
            return hive;
        }).ToList();

        // The small extractor takes one comb per drop, since MaxDropCount is 1. A drop first hides
        // the dragged comb and then calls OnDrop.
        var extractor = Part<HoneyHeath>("Extractor");
        extractor.IsDisableOnReset = true;
        extractor.SceneManager = manager;
        extractor.Circle = Part<Transform>("Handle", extractor);
        extractor.HoneyComb = Part<Reset>("CombInside", extractor);
        extractor.HoneyComb.IsDisableOnReset = true;
        extractor.CombMovePosition = new Vector3(0f, 0.3f, -2f);
        extractor.Particles = Template("Sparkles").transform;
        extractor.Dropzone = extractor.gameObject.AddComponent<Dropzone>();
        extractor.Dropzone.MaxDropCount = 1;
        extractor.Dropzone.UseDropPosition = false;
        extractor.Dropzone.OnDropEvent.AddListener(() => extractor.Dropzone.SetActiveDragItem(false));
        extractor.Dropzone.OnDropEvent.AddListener(extractor.OnDrop);
        extractor.gameObject.AddComponent<Move>().Speed = 5f;
        manager.HoneyHeath = extractor;

        // Each empty jar moves in from (-4, -0.5) to (0, -0.5) when enabled, and calls
        // OnJarMoveEnd on arrival. Each full jar copy moves off towards (4, -0.5).
        var big = Part<HoneyHeathBig>("BigExtractor");
        big.IsDisableOnReset = true;
        big.SceneManager = manager;
        big.Animator = big.gameObject.AddComponent<Animator>();
        big.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(big.OnClick);
        big.Jar = Part("JarFilling", big, false);
        big.TrashHolder = manager.TrashHolder;
        big.CanPosition = new Vector3(0.5f, -0.5f, -2f);
        big.FullJar = Template("FullJar");
        var leave = big.FullJar.AddComponent<Move>();
        leave.MovePosition = new Vector3(4f, -0.5f, -2f);
        leave.Speed = 5f;
        big.EmptyJar = Part<Reset>("EmptyJar", big);
        big.EmptyJar.transform.position = new Vector3(-4f, -0.5f, -2f);
        big.EmptyJar.IsDisableOnReset = true;
        var arrive = big.EmptyJar.gameObject.AddComponent<Move>();
        arrive.IsMoveOnEnable = true;
        arrive.MovePosition = new Vector3(0f, -0.5f, -2f);
        arrive.Speed = 5f;
        arrive.OnMoveDone.AddListener(big.OnJarMoveEnd);
        manager.HoneyHeathBig = big;

        manager.FullJars = Enumerable.Range(0, 3).Select(i =>
        {
            var jar = Part<Reset>("Jar" + i);
            jar.IsDisableOnReset = true;
            Draggable(jar.gameObject, DropzoneType.Basket);
            return jar;
        }).ToList();

        Enter();
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        Host.Drag(manager.TrashHolder.GetChild(0).gameObject, smoker.transform.position, smoker.gameObject);
        Assert.True(smoker.SmokerSpriteRenderer.enabled);
        // Before each double click the number of active bees is recorded, and each round then runs
        // for 3.1 s.
        var bees = new System.Collections.Generic.List<int>();
        while (Stages.Current == StageType.Stage1)
        {
            bees.Add(manager.Bees.Count(b => b.gameObject.activeSelf));
            Host.Click(smoker.gameObject);
            Host.Click(smoker.gameObject);
            Host.Run(3.1f);
        }
        // Bees come out in groups of 1, 2, 3 and 4. The recorded count stays at 1 for one round, 3
        // for two, 6 for three and 10 for four, ten rounds in all.
        Assert.Equal(new[] { 1, 3, 3, 6, 6, 6, 10, 10, 10, 10 }, bees);
        Host.Run(1f);
        Assert.Equal(new Vector3(4f, 0f, -3f), smoker.transform.position);

        Assert.Equal(StageType.Stage2, Stages.Current);
        // Two clicks on a hive show the open sprite and its comb. The three hives together end the
        // second stage.
        foreach (var hive in manager.Hives)
        {
            Host.Click(hive.gameObject);
            Host.Click(hive.gameObject);
            Assert.Equal("OpenHive", hive.SpriteRenderer.sprite.name);
            Assert.True(hive.HoneyComb.gameObject.activeSelf);
        }

        Assert.Equal(StageType.Stage3, Stages.Current);
        Host.Run(1.5f);
        Assert.True(extractor.gameObject.activeSelf);
        // Each comb is dropped into the extractor, and the extractor is then dragged 0.3 up and
        // right twice, with 1.1 s after each drag. After the second turn the comb inside is hidden
        // again, ready for the next one.
        foreach (var hive in manager.Hives)
        {
            Host.Drag(hive.HoneyComb.gameObject, extractor.transform.position, extractor.gameObject);
            Assert.True(extractor.HoneyComb.gameObject.activeSelf);
            for (var turn = 0; turn < 2; turn++)
            {
                Host.BeginDrag(extractor.gameObject);
                Host.DragTo(extractor.transform.position + new Vector3(0.3f, 0.3f, 0f));
                Host.EndDrag();
                Host.Run(1.1f);
            }
            Assert.False(extractor.HoneyComb.gameObject.activeSelf);
        }

        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(2f);
        Assert.True(big.gameObject.activeSelf);
        Assert.True(manager.Background2.activeSelf);
        // For each jar, 1.5 s is allowed for the empty jar to arrive, a double click fills it, and
        // then 3.6 s runs. TrashHolder then holds one Move per full jar, so the count goes 1, 2,
        // 3.
        for (var jar = 1; jar <= 3; jar++)
        {
            Host.Run(1.5f);
            Host.Click(big.gameObject);
            Host.Click(big.gameObject);
            Assert.True(big.Jar.activeSelf);
            Host.Run(3.6f);
            Assert.Equal(jar, manager.TrashHolder.GetComponentsInChildren<Move>().Length);
        }

        Assert.Equal(StageType.Stage5, Stages.Current);
        // After 2.5 s the big extractor is gone and the basket is shown. The three jars into the
        // basket finish the five-stage level.
        Host.Run(2.5f);
        Assert.False(big.gameObject.activeSelf);
        Assert.True(basket.gameObject.activeSelf);
        IntoBasket(basket, manager.FullJars.Select(j => j.gameObject));
        AssertLevelDone(5);
    }
}
