/*
 * Builds the tomato mini-game from test parts and plays a round through five stages: digging three
 * holes and throwing out the earth, planting seeds, watering the bushes, catching seven
 * caterpillars into a jar, and putting the tomatoes into the basket. The shovel reports each
 * finished dig to every hole's OnDig. Each hole's dropzones send thrown earth to OnThrow and
 * dropped seeds to OnDrop. The seeds and the watering can are looked up under TrashHolder while
 * the round runs, because their draggables are parented there.
 */
using System.Linq;
using UnityEngine;

public class TomatoesTests : MiniGameTest
{
    [Fact]
    public void ARoundOfTomatoesGoesFromDiggingToTheBasket()
    {
        var manager = Build<TomatoesSceneManager>(ShopItemType.Tomatoes, 4, 3, 3, 8, 3);
        manager.Hand = Hand();
        manager.HandSkin = new Sprite { name = "Gardener" };
        manager.TrashHolder = Part<Transform>("Trash");
        manager.ProgressBar = ProgressBar();
        manager.SunRays = Part("SunRays", null, false);
        var basket = Basket(manager, 3);

        manager.Holes = Enumerable.Range(0, 3).Select(i =>
        {
            var hole = Part<TomatoesHole>("Hole" + i);
            // There are three holes, at x = -1, 0 and 1.
            hole.transform.position = new Vector3(-1f + i, -0.5f, -1f);
            hole.tag = "Hole";
            hole.SceneManager = manager;
            hole.Collider2D = hole.gameObject.AddComponent<BoxCollider2D>();
            hole.Particles = Template("Dust", hole).transform;
            hole.HoleEarthHolder = Part("HoleEarth", hole);
            hole.HoleEarthDisolve = hole.HoleEarthHolder.AddComponent<Disolve>();
            hole.EarthHolder = Part<Disolve>("Earth", hole);
            hole.Earth = new[] { Part("Clod", hole.EarthHolder) };
            hole.GroundDropzone = Collider("EarthPile", "Earth", hole).gameObject.AddComponent<Dropzone>();
            // Each earth pile sits 0.3 up and 0.3 to the right of its hole.
            hole.GroundDropzone.transform.localPosition = new Vector3(0.3f, 0.3f, 0f);
            hole.GroundDropzone.OnDropEvent.AddListener(hole.OnThrow);
            hole.EarthCollider2D = hole.GroundDropzone.GetComponent<Collider2D>();
            hole.DigShovel = Part("DigShovel", hole, false);
            hole.SeedDropzone = Part<Dropzone>("SeedDropzone", hole);
            hole.SeedDropzone.Type = DropzoneType.Seed;
            hole.SeedDropzone.UseDropPosition = false;
            hole.SeedDropzone.DestroyDragItemOnReset = true;
            hole.SeedDropzone.OnDropEvent.AddListener(hole.OnDrop);
            hole.Seed = Part("Seed", hole, false);
            hole.Bush = Part("Bush", hole, false);
            hole.BushAnimator = Part<Animator>("Growing", hole);
            return hole;
        }).ToArray();

        var shovel = Shovel(manager.TrashHolder, new Vector3(-2f, 0f, -3f));
        // Each shovel target is an earth pile dropzone. Its world position is read here, after the
        // piles have been placed.
        shovel.Dropzones = manager.Holes.Select(h => new ShovelDropzone { Dropzone = h.GroundDropzone.gameObject, Position = h.GroundDropzone.transform.position }).ToList();
        foreach (var hole in manager.Holes) shovel.OnDigDoneWithGameObject.AddListener(hole.OnDig);
        manager.HandItem = shovel.gameObject;

        manager.HandItem2 = HandItem("Seed");
        // Dragged seeds and the can are parented under TrashHolder, which is where the round later
        // searches for them.
        Draggable(manager.HandItem2, DropzoneType.Seed).Parent = manager.TrashHolder;
        manager.HandItem3 = HandItem("WateringCan");
        Draggable(manager.HandItem3, DropzoneType.Ignore).Parent = manager.TrashHolder;
        // The can's first child carries the Water collider that WaterEach uses.
        Collider("Water", "Water", manager.HandItem3.transform);

        manager.Jar = Part<Reset>("Jar");
        manager.Jar.transform.position = new Vector3(-4f, -0.6f, -3.35f);
        manager.Jar.IsDisableOnReset = true;
        var jarMove = manager.Jar.gameObject.AddComponent<Move>();
        jarMove.Speed = 5f;
        var jar = manager.Jar.gameObject.AddComponent<Dropzone>();
        jar.UseDropPosition = false;
        // A caterpillar dropped on the jar is destroyed, and the drop advances the progress bar.
        jar.OnDropEvent.AddListener(jar.DestroyDragItem);
        jar.OnDropEvent.AddListener(manager.UpdateProgress);
        manager.JarCaterpillars = Enumerable.Range(0, 7).Select(i => Part("InJar" + i, manager.Jar, false)).ToList();
        manager.CatterpillarSpawner = Part<ItemSpawner>("Caterpillars");
        manager.CatterpillarSpawner.Prefab = Template("Caterpillar");
        Draggable(manager.CatterpillarSpawner.Prefab, DropzoneType.All);
        // Seven caterpillars spawn 0.5 apart, with 0.2 s between spawns.
        manager.CatterpillarSpawner.Positions = Enumerable.Range(0, 7).Select(i => new Vector3(-1.5f + 0.5f * i, 0.2f, 0f)).ToList();
        manager.CatterpillarSpawner.Delay = 0.2f;

        manager.Tomatoes = Enumerable.Range(0, 3).Select(i =>
        {
            var tomato = Part<Apple>("Tomato" + i, manager.Holes[i]);
            tomato.Disolve = tomato.gameObject.AddComponent<Disolve>();
            // The tomatoes use Apple components whose Disolve has an empty sprite list. Each
            // tomato sits under its hole.
            tomato.Disolve.Sprites = new SpriteRenderer[0];
            tomato.ScaleScript = tomato.gameObject.AddComponent<Scale>();
            Draggable(tomato.gameObject, DropzoneType.Basket);
            tomato.Collider2D = tomato.GetComponent<BoxCollider2D>();
            return tomato;
        }).ToArray();

        Enter();
        HandAnimationEnds(manager.Hand);
        // The shovel is looked up under TrashHolder. 3 s after the last throw it must be
        // destroyed.
        var spade = manager.TrashHolder.GetComponentInChildren<Shovel>();
        foreach (var hole in manager.Holes)
        {
            DigAndThrow(spade, hole, hole.GroundDropzone);
            Assert.False(hole.HoleEarthHolder.activeSelf);
            Assert.True(hole.Earth[0].activeSelf);
        }
        Host.Run(3f);
        Assert.True(spade == null);
        Host.Run(1f);

        Assert.Equal(StageType.Stage2, Stages.Current);
        foreach (var hole in manager.Holes)
        {
            HandAnimationEnds(manager.Hand);
            Host.Run(1f);
            // Each stage-two step drags the last seed found under TrashHolder.
            var seed = manager.TrashHolder.GetComponentsInChildren<DragBehaviour>().Last(d => d.name.StartsWith("Seed"));
            Host.Drag(seed.gameObject, hole.transform.position, hole.SeedDropzone.gameObject);
            Assert.True(hole.Bush.activeSelf);
        }

        Assert.Equal(StageType.Stage3, Stages.Current);
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        var can = manager.TrashHolder.GetComponentsInChildren<DragBehaviour>().Single(d => d.name.StartsWith("WateringCan"));
        WaterEach(can.gameObject, can.transform.GetChild(0).GetComponent<Collider2D>(), manager.Holes, h => h.BushAnimator, "Finish");

        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(2f);
        Assert.True(manager.Jar.gameObject.activeSelf);
        for (var caught = 1; caught <= 7; caught++)
        {
            // Each caught caterpillar is destroyed, so the spawner's first child is the next one
            // to catch. Each catch also shows one more of the jar's seven parts.
            var caterpillar = manager.CatterpillarSpawner.transform.GetChild(0).gameObject;
            Host.Drag(caterpillar, manager.Jar.transform.position, manager.Jar.gameObject);
            Host.Run(1f);
            Assert.True(manager.JarCaterpillars[caught - 1].activeSelf);
        }
        Assert.Equal(1f, manager.ProgressBar.MaskTransform.localScale.x);
        // A full bar does not end the stage at once. After 3 s the jar is parented to the hand,
        // and one second later Stage5 has begun.
        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(3f);
        Assert.Same(manager.Hand.transform, manager.Jar.transform.parent);
        Host.Run(1f);

        Assert.Equal(StageType.Stage5, Stages.Current);
        Assert.True(manager.SunRays.activeSelf);
        // After 6 s of sun the basket appears for the three tomatoes. Filling it finishes a
        // five-stage level.
        Host.Run(6f);
        Assert.True(basket.gameObject.activeSelf);
        IntoBasket(basket, manager.Tomatoes.Select(t => t.gameObject));
        AssertLevelDone(5);
    }
}
