using System.Linq;
using UnityEngine;

public class ApplesTests : MiniGameTest
{
    [Fact]
    public void ARoundOfApplesGoesFromDiggingToTheBasket()
    {
        var manager = Build<ApplesSceneManager>(ShopItemType.Apple, 3, 1, 1, 1, 16, 3);
        manager.Hand = Hand();
        manager.HandSkin = new Sprite { name = "Gardener" };
        manager.ShovelHolder = Part<Transform>("ShovelHolder");
        manager.ProgressBar = ProgressBar();
        manager.SunRays = Part("SunRays", null, false);
        var basket = Basket(manager, 3);

        var tree = Part<Tree>("Tree");
        tree.tag = "Fertilizer";
        tree.SceneManager = manager;
        tree.Collider2D = tree.gameObject.AddComponent<BoxCollider2D>();
        tree.ShovelDropzone = Collider("Hole", "Hole", tree).gameObject;
        tree.DigShovel = Part("DigShovel", tree, false);
        tree.TreeEarth = Enumerable.Range(0, 3).Select(i => Part("Clod" + i, tree)).ToArray();
        tree.TreeEarthHolder = Part<Disolve>("Clods", tree);
        tree.Earth = Enumerable.Range(0, 3).Select(i => Part("Earth" + i, tree, false)).ToArray();
        tree.EarthHolder = Part<Disolve>("Earth", tree);
        tree.GroundDropzone = Collider("EarthPile", "Earth", tree).gameObject.AddComponent<Dropzone>();
        tree.GroundDropzone.transform.localPosition = new Vector3(0.8f, -0.3f, 0f);
        tree.GroundDropzone.OnDropEvent.AddListener(tree.Throw);
        tree.SeedDropzone = Part<Dropzone>("SeedDropzone", tree);
        tree.SeedDropzone.Type = DropzoneType.Seed;
        tree.SeedDropzone.OnDropEvent.AddListener(tree.OnSeedDrop);
        tree.TreeImage = Part("TreeImage", tree, false);
        tree.TreeAnimator = tree.TreeImage.AddComponent<Animator>();
        tree.FertilizerAnimator = Part<Animator>("Fertilizing", tree);
        tree.FertilizerAnimator.gameObject.SetActive(false);
        tree.Particles = Template("Dust").transform;
        manager.Tree = tree;

        var shovelItem = HandItem("Shovel");
        var shovel = shovelItem.AddComponent<Shovel>();
        shovel.Collider2D = shovelItem.AddComponent<BoxCollider2D>();
        shovel.Animator = shovelItem.AddComponent<Animator>();
        shovel.DragBehaviour = Draggable(shovelItem, DropzoneType.Ignore);
        shovel.DragBehaviour.Parent = manager.ShovelHolder;
        shovel.DragBehaviour.OnBeginDragEvent.AddListener(() => shovel.Drag(true));
        shovel.DragBehaviour.OnEndDragEvent.AddListener(() => shovel.Drag(false));
        shovel.MoveScript = shovelItem.AddComponent<Move>();
        shovel.MoveScript.MovePosition = new Vector3(-1f, -0.5f, -3f);
        shovel.MoveScript.Speed = 5f;
        shovel.EndMoveScript = shovelItem.AddComponent<Move>();
        shovel.EndMoveScript.MovePosition = new Vector3(-4f, -0.5f, -3f);
        shovel.EndMoveScript.Speed = 5f;
        shovel.EarthHint = new GameObject[0];
        shovel.Dropzones = new() { new ShovelDropzone { Dropzone = tree.GroundDropzone.gameObject, Position = new Vector3(0.8f, -0.1f, -3f) } };
        shovel.OnDigDone.AddListener(tree.Dig);
        manager.HandItem = shovelItem;

        manager.HandItem2 = HandItem("Seed");
        Draggable(manager.HandItem2, DropzoneType.Seed).Parent = manager.ShovelHolder;

        var fertilizerItem = HandItem("Fertilizer");
        var fertilizer = fertilizerItem.AddComponent<Fertilizer>();
        fertilizer.SceneManager = manager;
        fertilizer.SpriteRenderer = fertilizerItem.GetComponent<SpriteRenderer>();
        fertilizer.DragBehaviour = Draggable(fertilizerItem, DropzoneType.Ignore);
        fertilizer.DragBehaviour.Parent = manager.ShovelHolder;
        fertilizer.DragBehaviour.OnBeginDragEvent.AddListener(() => fertilizer.Drag(true));
        fertilizer.DragBehaviour.OnEndDragEvent.AddListener(() => fertilizer.Drag(false));
        fertilizer.Animation = Part("Pouring", fertilizer, false);
        fertilizer.AnimationCurveBehaviour = Grow(fertilizerItem);
        fertilizer.Move = fertilizerItem.AddComponent<Move>();
        fertilizer.Move.MovePosition = new Vector3(-4f, 0f, -3f);
        fertilizer.Move.Speed = 5f;
        manager.HandItem4 = fertilizerItem;

        manager.HandItem3 = HandItem("HoseInHand");
        manager.Hose = Part<Reset>("Hose");
        manager.Hose.IsDisableOnReset = true;
        Draggable(manager.Hose.gameObject, DropzoneType.Ignore);
        var hoseMove = manager.Hose.gameObject.AddComponent<Move>();
        hoseMove.MovePosition = new Vector3(4f, 0f, -3f);
        hoseMove.Speed = 5f;
        var water = Collider("Water", "Water", manager.Hose);

        manager.LadyBirds = Enumerable.Range(0, 16).Select(i =>
        {
            var bug = Part<Reset>("LadyBird" + i);
            bug.transform.position = new Vector3(-3f, 0.5f, -3f);
            bug.IsDisableOnReset = true;
            var ladyBird = bug.gameObject.AddComponent<LadyBird>();
            ladyBird.SceneManager = manager;
            ladyBird.Reset = bug;
            ladyBird.MoveScript = bug.gameObject.AddComponent<Move>();
            ladyBird.MoveScript.IsMoveOnEnable = true;
            ladyBird.MoveScript.IsBlockInput = false;
            ladyBird.MoveScript.MovePosition = new Vector3(0.1f * i, 0.3f, -3f);
            ladyBird.MoveScript.Speed = 5f;
            bug.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(ladyBird.Return);
            return bug;
        }).ToArray();

        manager.Apples = Enumerable.Range(0, 3).Select(i =>
        {
            var apple = Part<Apple>("Apple" + i, tree);
            apple.Disolve = apple.gameObject.AddComponent<Disolve>();
            apple.Disolve.Invert = true;
            apple.Disolve.Sprites = new[] { apple.gameObject.AddComponent<SpriteRenderer>() };
            apple.ScaleScript = apple.gameObject.AddComponent<Scale>();
            apple.ScaleScript.MaxSize = 1f;
            apple.ScaleScript.GrowFactor = 2f;
            Draggable(apple.gameObject, DropzoneType.Basket);
            apple.Collider2D = apple.GetComponent<BoxCollider2D>();
            apple.Collider2D.enabled = false;
            return apple;
        }).ToArray();

        Enter();
        HandAnimationEnds(manager.Hand);
        var spade = manager.ShovelHolder.GetChild(0).GetComponent<Shovel>();
        for (var throws = 1; throws <= 3; throws++)
        {
            Host.Run(1f);
            Host.BeginDrag(spade.gameObject);
            Host.DragTo(tree.ShovelDropzone.transform.position);
            Trigger(spade, tree.ShovelDropzone.transform);
            Host.Run(0.2f);
            Host.SetAnimatorState(spade.Animator, "Dirt");
            Host.Run(0.3f);
            Assert.False(tree.TreeEarth[throws - 1].activeSelf);
            Host.DragTo(tree.GroundDropzone.transform.position);
            Trigger(spade, tree.GroundDropzone);
            Host.Run(0.6f);
            Host.EndDrag();
            Host.SetAnimatorState(spade.Animator, "Idle");
            Assert.False(spade.gameObject.activeSelf);
            Host.Run(3.1f);
            Assert.True(tree.Earth[throws - 1].activeSelf);
        }

        Assert.Equal(StageType.Stage2, Stages.Current);
        Host.Run(1f);
        Assert.Equal(new Vector3(-4f, -0.5f, -3f), spade.transform.position);
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        var seed = manager.ShovelHolder.GetComponentsInChildren<DragBehaviour>().Last().gameObject;
        Host.Drag(seed, tree.SeedDropzone.transform.position, tree.SeedDropzone.gameObject);
        Assert.True(tree.TreeImage.activeSelf);

        Assert.Equal(StageType.Stage3, Stages.Current);
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        var bag = manager.ShovelHolder.GetComponentInChildren<Fertilizer>();
        Host.BeginDrag(bag.gameObject);
        Host.DragTo(tree.transform.position);
        Trigger(tree, bag);
        Trigger(bag, tree);
        Assert.True(bag.Animation.activeSelf);
        Host.Run(1f);
        Host.SetAnimatorState(tree.FertilizerAnimator, "Finish");
        Host.Run(0.1f);
        Host.EndDrag();

        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(1.5f);
        Assert.Equal(new Vector3(-4f, 0f, -3f), bag.transform.position);
        Assert.True(manager.Hose.gameObject.activeSelf);
        Host.BeginDrag(manager.Hose.gameObject);
        Host.DragTo(tree.transform.position);
        Trigger(tree, water);
        Host.Run(1f);
        Host.SetAnimatorState(tree.TreeAnimator, "Finish");
        Host.Run(0.1f);
        Host.EndDrag();

        Assert.Equal(StageType.Stage5, Stages.Current);
        Assert.Equal(2, manager.LadyBirds.Count(b => b.gameObject.activeSelf));
        while (Stages.Current == StageType.Stage5)
        {
            var bugs = manager.LadyBirds.Where(b => b.gameObject.activeSelf && b.transform.position.x > -2.5f).ToList();
            foreach (var bug in bugs) Host.Click(bug.gameObject);
            Host.Run(0.5f);
        }
        Assert.Equal(1f, manager.ProgressBar.MaskTransform.localScale.x);
        Assert.True(manager.SunRays.activeSelf);

        Assert.Equal(StageType.Stage6, Stages.Current);
        Host.Run(4f);
        Assert.True(basket.gameObject.activeSelf);
        Assert.All(manager.Apples, a => Assert.True(a.Collider2D.enabled));
        IntoBasket(basket, manager.Apples.Select(a => a.gameObject));
        AssertLevelDone(6);
    }
}
