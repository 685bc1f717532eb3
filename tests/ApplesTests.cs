/*
 * Plays one full round of the apples mini-game through six stages, from digging the hole to
 * filling the basket. The test first builds each part of the scene with the MiniGameTest helpers
 * and wires the scene manager, tree, shovel, seed, fertilizer, hose, ladybirds and apples to each
 * other by hand. It then calls Enter and drives every stage with Host input, trigger calls and
 * timed runs. After each stage it checks the visible result and that Stages.Current has moved to
 * the next stage, so a stage that does not advance fails at the next stage assertion.
 */
using System.Linq;
using UnityEngine;

public class ApplesTests : MiniGameTest
{
    [Fact]
    public void ARoundOfApplesGoesFromDiggingToTheBasket()
    {
        // The manager is built first because the tree, the fertilizer and every ladybird below
        // take it as their SceneManager.
        var manager = Build<ApplesSceneManager>(ShopItemType.Apple, 3, 1, 1, 1, 16, 3);
        manager.Hand = Hand();
        manager.HandSkin = new Sprite { name = "Gardener" };
        manager.ShovelHolder = Part<Transform>("ShovelHolder");
        manager.ProgressBar = ProgressBar();
        // The third argument false builds a part inactive; the sun rays stay hidden until stage 5
        // is finished.
        manager.SunRays = Part("SunRays", null, false);
        var basket = Basket(manager, 3);

        var tree = Part<Tree>("Tree");
        tree.tag = "Fertilizer";
        tree.SceneManager = manager;
        tree.Collider2D = tree.gameObject.AddComponent<BoxCollider2D>();
        tree.ShovelDropzone = Collider("Hole", "Hole", tree).gameObject;
        tree.DigShovel = Part("DigShovel", tree, false);
        // Three clods start shown and three earth piles start hidden; each throw in the dig loop
        // below hides one clod and shows the earth pile with the same index.
        tree.TreeEarth = Enumerable.Range(0, 3).Select(i => Part("Clod" + i, tree)).ToArray();
        tree.TreeEarthHolder = Part<Disolve>("Clods", tree);
        tree.Earth = Enumerable.Range(0, 3).Select(i => Part("Earth" + i, tree, false)).ToArray();
        tree.EarthHolder = Part<Disolve>("Earth", tree);
        tree.GroundDropzone = Collider("EarthPile", "Earth", tree).gameObject.AddComponent<Dropzone>();
        // The pile sits at x = 0.8 under the tree, the same x as the drop position the shovel is
        // given for it below.
        tree.GroundDropzone.transform.localPosition = new Vector3(0.8f, -0.3f, 0f);
        // Dropping on the pile calls Throw, and finishing a dig calls Dig, so the shovel's dig and
        // throw move the tree through stage 1.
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

        // The shovel starts at (-1, -0.5, -3); one second into stage 2 it is asserted at (-4,
        // -0.5, -3), three units further left with y and z unchanged.
        var shovel = Shovel(manager.ShovelHolder, new Vector3(-1f, -0.5f, -3f));
        shovel.Dropzones = new() { new ShovelDropzone { Dropzone = tree.GroundDropzone.gameObject, Position = new Vector3(0.8f, -0.1f, -3f) } };
        shovel.OnDigDone.AddListener(tree.Dig);
        manager.HandItem = shovel.gameObject;

        manager.HandItem2 = HandItem("Seed");
        Draggable(manager.HandItem2, DropzoneType.Seed).Parent = manager.ShovelHolder;

        var fertilizerItem = HandItem("Fertilizer");
        var fertilizer = fertilizerItem.AddComponent<Fertilizer>();
        fertilizer.SceneManager = manager;
        fertilizer.SpriteRenderer = fertilizerItem.GetComponent<SpriteRenderer>();
        // The fertilizer bag is dragged with type Ignore, so no dropzone takes it; it reaches the
        // tree through trigger contact instead, and its Drag method hears the start and end of
        // each drag.
        fertilizer.DragBehaviour = Draggable(fertilizerItem, DropzoneType.Ignore);
        fertilizer.DragBehaviour.Parent = manager.ShovelHolder;
        fertilizer.DragBehaviour.OnBeginDragEvent.AddListener(() => fertilizer.Drag(true));
        fertilizer.DragBehaviour.OnEndDragEvent.AddListener(() => fertilizer.Drag(false));
        fertilizer.Animation = Part("Pouring", fertilizer, false);
        fertilizer.AnimationCurveBehaviour = Grow(fertilizerItem);
        // The bag's return target (-4, 0, -3) is asserted after stage 4.
        fertilizer.Move = Mover(fertilizerItem, new Vector3(-4f, 0f, -3f));
        manager.HandItem4 = fertilizerItem;

        manager.HandItem3 = HandItem("HoseInHand");
        manager.Hose = Hose(out var water);

        // Each ladybird flies from (-3, 0.5, -3) to its own point along x; ladybird 5, for
        // example, ends at (0.5, 0.3, -3).
        manager.LadyBirds = Enumerable.Range(0, 16)
            .Select(i => Flyer("LadyBird" + i, manager, new Vector3(-3f, 0.5f, -3f), new Vector3(0.1f * i, 0.3f, -3f))).ToArray();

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
            // The apple colliders start off, so the apples cannot be dragged until stage 6, where
            // they are asserted back on.
            apple.Collider2D.enabled = false;
            return apple;
        }).ToArray();

        Enter();
        HandAnimationEnds(manager.Hand);
        // The shovel is fetched as the holder's first child and not through the shovel variable.
        var spade = manager.ShovelHolder.GetChild(0).GetComponent<Shovel>();
        // Throw 2, for example, must leave Clod1 hidden and Earth1 shown.
        for (var throws = 1; throws <= 3; throws++)
        {
            DigAndThrow(spade, tree.ShovelDropzone.transform, tree.GroundDropzone);
            Assert.False(tree.TreeEarth[throws - 1].activeSelf);
            Assert.True(tree.Earth[throws - 1].activeSelf);
        }

        Assert.Equal(StageType.Stage2, Stages.Current);
        Host.Run(1f);
        Assert.Equal(new Vector3(-4f, -0.5f, -3f), spade.transform.position);
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        // GetComponentsInChildren walks the holder depth first, and the test treats the last
        // DragBehaviour in that order as the seed.
        var seed = manager.ShovelHolder.GetComponentsInChildren<DragBehaviour>().Last().gameObject;
        Host.Drag(seed, tree.SeedDropzone.transform.position, tree.SeedDropzone.gameObject);
        Assert.True(tree.TreeImage.activeSelf);

        Assert.Equal(StageType.Stage3, Stages.Current);
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        var bag = manager.ShovelHolder.GetComponentInChildren<Fertilizer>();
        Host.BeginDrag(bag.gameObject);
        Host.DragTo(tree.transform.position);
        // Contact is raised from both sides, the tree meeting the bag and the bag meeting the
        // tree, before the pouring animation is checked.
        Trigger(tree, bag);
        Trigger(bag, tree);
        Assert.True(bag.Animation.activeSelf);
        Host.Run(1f);
        // The fertilizing animator is put straight into its Finish state, and the short run lets
        // the game react to it before the drag ends.
        Host.SetAnimatorState(tree.FertilizerAnimator, "Finish");
        Host.Run(0.1f);
        Host.EndDrag();

        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(1.5f);
        Assert.Equal(new Vector3(-4f, 0f, -3f), bag.transform.position);
        Assert.True(manager.Hose.gameObject.activeSelf);
        WaterEach(manager.Hose.gameObject, water, new[] { tree }, t => t.TreeAnimator, "Finish");

        Assert.Equal(StageType.Stage5, Stages.Current);
        // Only 2 of the 16 ladybirds are active when stage 5 begins.
        Assert.Equal(2, manager.LadyBirds.Count(b => b.gameObject.activeSelf));
        while (Stages.Current == StageType.Stage5)
        {
            // Only bugs right of x = -2.5 are clicked, half a unit or more past their starting x
            // of -3, and the loop repeats in half-second steps until the stage changes.
            var bugs = manager.LadyBirds.Where(b => b.gameObject.activeSelf && b.transform.position.x > -2.5f).ToList();
            foreach (var bug in bugs) Host.Click(bug.gameObject);
            Host.Run(0.5f);
        }
        // A mask x scale of 1 is a full progress bar.
        Assert.Equal(1f, manager.ProgressBar.MaskTransform.localScale.x);
        Assert.True(manager.SunRays.activeSelf);

        Assert.Equal(StageType.Stage6, Stages.Current);
        // Four seconds pass before the basket shows and the apples can be picked.
        Host.Run(4f);
        Assert.True(basket.gameObject.activeSelf);
        Assert.All(manager.Apples, a => Assert.True(a.Collider2D.enabled));
        IntoBasket(basket, manager.Apples.Select(a => a.gameObject));
        AssertLevelDone(6);
    }
}
