/*
 * Plays one eggs round. Worms from a manually driven spawner are dragged into the hens' beaks
 * until the first stage's progress reaches 4. Eggs then fall from the hens and either break on the
 * ground or are caught in the basket. The hens, the worm template and the eggs all report to one
 * EggsSceneManager, whose Stages list holds the progress read back after each drop. The second
 * half records each caught egg's speed to check that later eggs fall faster.
 */
using System.Linq;
using UnityEngine;

public class EggsTests : MiniGameTest
{
    [Fact]
    public void ARoundOfEggsGoesFromFeedingTheHensToCatchingTheEggs()
    {
        var manager = Build<EggsSceneManager>(ShopItemType.Eggs, 4, 3);
        manager.ProgressBar = ProgressBar();
        var basket = Basket(manager, 1);
        // The basket gets the "Basket" tag and a collider so that an egg touching it counts as
        // caught. The hidden EggInBasket objects are shown one per catch, in order.
        basket.tag = "Basket";
        basket.gameObject.AddComponent<BoxCollider2D>();
        manager.BasketEggs = Enumerable.Range(0, 3).Select(i => Part("EggInBasket" + i, basket, false)).ToList();
        // An egg that triggers this ground collider takes the BrokenEgg sprite and is gone 2.1 s
        // later.
        manager.EggCollider = Part("Ground", null, false);
        var ground = manager.EggCollider.AddComponent<BoxCollider2D>();

        // Two hens, at x = -1 and x = 1. A worm dropped on a beak goes to OnWormDrop, and each hen
        // makes eggs from her own template.
        manager.Chickens = Enumerable.Range(0, 2).Select(i =>
        {
            var hen = Part<Hen>("Hen" + i);
            hen.transform.position = new Vector3(-1f + 2f * i, 0.5f, -1f);
            hen.SceneManager = manager;
            hen.Animator = hen.gameObject.AddComponent<Animator>();
            hen.EggPosition = Part<Transform>("EggPosition", hen);
            hen.Arrow = Part("Arrow", hen, false);
            hen.Dropzone = Part<Dropzone>("Beak", hen);
            hen.Dropzone.UseDropPosition = false;
            hen.Dropzone.OnDropEvent.AddListener(hen.OnWormDrop);
            hen.EggPrefab = Template("Egg", hen);
            var egg = hen.EggPrefab.AddComponent<Egg>();
            egg.SceneManager = manager;
            egg.BreakSprite = new Sprite { name = "BrokenEgg" };
            hen.EggPrefab.AddComponent<SpriteRenderer>();
            return hen;
        }).ToList();

        // Worms are spawned at the single position (0, -0.5), so the next worm is read as the
        // spawner's first child. Starting to drag one calls OpenMouth(true).
        manager.WormSpawner = Part<ItemSpawner>("Worms");
        manager.WormSpawner.IsSpawnManually = true;
        manager.WormSpawner.Positions = new() { new Vector3(0f, -0.5f, 0f) };
        var worm = Template("Worm");
        worm.AddComponent<SpriteRenderer>();
        var crawl = worm.AddComponent<Worm>();
        crawl.EggsSceneManager = manager;
        crawl.Arrow = Part("Arrow", crawl, false);
        var pick = Draggable(worm, DropzoneType.All);
        pick.ClearParent = false;
        pick.OnBeginDragEvent.AddListener(() => manager.OpenMouth(true));
        manager.WormSpawner.Prefab = worm;

        Enter();
        var hens = manager.Chickens;
        // Two worms for the first hen, a third that she refuses, then two for the second.
        foreach (var (hen, progress, full) in new[] { (0, 1, 0), (0, 2, 0), (0, 2, 1), (1, 3, 1), (1, 4, 1) })
        {
            // The tuple gives the hen fed, the progress expected after the drop, and whether the
            // first hen is full. The second hen's arrow is shown only during the first drag. The
            // first hen stops opening her mouth once she has had two worms, while the second hen
            // opens hers on every drag.
            Host.Run(1f);
            var next = manager.WormSpawner.transform.GetChild(0).gameObject;
            Host.BeginDrag(next);
            Assert.Equal(progress == 1, hens[1].Arrow.activeSelf);
            Assert.Equal(full == 0, hens[0].Animator.GetBool("IsOpenMouth"));
            Assert.True(hens[1].Animator.GetBool("IsOpenMouth"));
            Host.DragTo(hens[hen].transform.position);
            Host.EndDrag(hens[hen].Dropzone.gameObject);
            // After the fourth worm the first stage is over, so the expected 4 is compared with
            // the literal 4 rather than with the first stage's progress.
            Assert.Equal(progress, Stages.Current == StageType.Stage1 ? manager.Stages[0].CurrentProgress : 4);
        }

        Assert.Equal(StageType.Stage2, Stages.Current);
        Host.Run(2.5f);
        Assert.True(basket.gameObject.activeSelf);
        // The first egg falls onto the ground, so only the eggs after it land in the basket. The
        // broken egg compares equal to null once 2.1 s have run.
        var first = Copies("Egg").Single();
        Trigger(first.transform, ground);
        Assert.Equal("BrokenEgg", first.GetComponent<SpriteRenderer>().sprite.name);
        Host.Run(2.1f);
        Assert.True(first == null);
        var speeds = new System.Collections.Generic.List<float>();
        // Each egg's y must drop over one frame, and catch number n shows BasketEggs[n - 1]. Three
        // catches end the stage, and the third egg is faster than the first.
        while (Stages.Current == StageType.Stage2)
        {
            var egg = Copies("Egg").Last();
            speeds.Add(egg.GetComponent<Egg>().Speed);
            var y = egg.transform.position.y;
            Host.Frame();
            Assert.True(egg.transform.position.y < y);
            Trigger(egg.transform, basket);
            Assert.True(manager.BasketEggs[speeds.Count - 1].activeSelf);
            Host.Run(1.5f);
        }
        Assert.Equal(3, speeds.Count);
        Assert.True(speeds[2] > speeds[0]);
        AssertLevelDone(2);
    }
}
