/*
 * Builds the sunflower mini-game from test parts and plays one round through four stages: planting
 * seeds from the tractor into seven holes, watering each hole with the hose, clicking away the
 * crows, and putting the grown tops into the basket. Each hole's seed dropzone calls the hole's
 * OnSeedDrop, and each tractor seed reports a successful drop to the tractor. Between steps, timed
 * runs let the scene move on before the stage, the visibility of parts and the input flag are
 * checked.
 */
using System.Linq;
using UnityEngine;

public class SunflowersTests : MiniGameTest
{
    [Fact]
    public void ARoundOfSunflowersGoesFromTheTractorToTheBasket()
    {
        var manager = Build<SunfloweSceneManager>(ShopItemType.Sunflower, 7, 7, 6, 7);
        manager.Hand = Hand();
        manager.HandSkin = new Sprite { name = "Farmer" };
        manager.TrashHolder = Part<Transform>("Trash");
        manager.ProgressBar = ProgressBar();
        manager.SunRays = Part("SunRays", null, false);
        manager.HandItem = HandItem("SeedsInHand");
        var basket = Basket(manager, 7);

        manager.Holes = Enumerable.Range(0, 7).Select(i =>
        {
            var hole = Part<SunflowerHole>("Hole" + i);
            // Holes sit 0.5 apart, from x = -1.5 to x = 1.5.
            hole.transform.position = new Vector3(-1.5f + 0.5f * i, -0.5f, -1f);
            hole.gameObject.AddComponent<BoxCollider2D>();
            hole.SceneManager = manager;
            hole.Arrow = Part("Arrow", hole, false);
            hole.Earth = Part<Disolve>("Earth", hole);
            hole.Sunflower = Part("Sunflower", hole, false);
            hole.SunflowerAnimator = hole.Sunflower.AddComponent<Animator>();
            var dropzone = Part<Dropzone>("SeedDropzone", hole);
            dropzone.Type = DropzoneType.Seed;
            dropzone.UseDropPosition = false;
            dropzone.OnDropEvent.AddListener(hole.OnSeedDrop);
            hole.SeedDropzone = dropzone.gameObject;
            hole.Seed = Part<Reset>("Stem", hole);
            hole.Seed.IsDisableOnReset = true;
            hole.Top = Part<Reset>("Top", hole);
            hole.Top.IsDisableOnReset = true;
            Draggable(hole.Top.gameObject, DropzoneType.Basket);
            hole.Particles = Template("Sparkles", hole);
            return hole;
        }).ToList();

        var tractor = Part<Tractor>("Tractor");
        tractor.IsDisableOnReset = true;
        tractor.transform.position = new Vector3(-2.5f, -0.2f, -2f);
        tractor.SceneManager = manager;
        // The tractor starts at x = -2.5 and has nine stops from -1.5 to 2.5: one over each of the
        // seven holes and two beyond the last.
        tractor.MovePositions = Enumerable.Range(0, 9).Select(i => new Vector3(-1.5f + 0.5f * i, -0.2f, -2f)).ToArray();
        tractor.SeedsList = Enumerable.Range(0, 7).Select(i =>
        {
            var seed = Part<Reset>("Seed" + i, tractor);
            var drag = Draggable(seed.gameObject, DropzoneType.Seed);
            drag.OnSccessfullDropEvent.AddListener(() => tractor.OnSeedDrop(seed.gameObject));
            return drag;
        }).ToList();
        manager.Tractor = tractor;

        manager.Hose = Hose(out var water);

        manager.Crows = Enumerable.Range(0, 6)
            .Select(i => Flyer("Crow" + i, manager, new Vector3(3f, 1f, -3f), new Vector3(-1.5f + 0.5f * i, -0.3f, -3f))).ToList();

        Enter();
        Assert.True(tractor.gameObject.activeSelf);
        foreach (var (hole, i) in manager.Holes.Select((h, i) => (h, i)))
        {
            Host.Run(i == 3 ? 2.5f : 1.5f);
            // Before each seed is dragged, that hole's arrow must show and input must be free.
            // After the drop the seed is hidden and the sunflower shows.
            Assert.True(hole.Arrow.activeSelf);
            Assert.False(GeneralSettings.IsBlockInput);
            Host.Drag(tractor.SeedsList[i].gameObject, hole.transform.position, hole.SeedDropzone);
            Assert.False(tractor.SeedsList[i].gameObject.activeSelf);
            Assert.True(hole.Sunflower.activeSelf);
        }
        Host.Run(1f);
        // One second after the last seed the tractor is gone, and the round is in Stage2.
        Assert.False(tractor.gameObject.activeSelf);

        Assert.Equal(StageType.Stage2, Stages.Current);
        Host.Run(1.5f);
        Assert.True(manager.Hose.gameObject.activeSelf);
        WaterEach(manager.Hose.gameObject, water, manager.Holes, h => h.SunflowerAnimator, "Finish");

        Assert.Equal(StageType.Stage3, Stages.Current);
        Assert.True(manager.ProgressBar.gameObject.activeSelf);
        var waves = new System.Collections.Generic.List<int>();
        while (Stages.Current == StageType.Stage3)
        {
            Host.Run(1f);
            // Crows fly in from x = 3 toward the holes, so any active crow already past x = 2.5
            // counts as arrived and is clicked away. They come in waves of 1, 2 and 3, which makes
            // all six, and the progress bar then ends full.
            var crows = manager.Crows.Where(c => c.gameObject.activeSelf && c.transform.position.x < 2.5f).ToList();
            waves.Add(crows.Count);
            foreach (var crow in crows) Host.Click(crow.gameObject);
        }
        Assert.Equal(new[] { 1, 2, 3 }, waves);
        Assert.Equal(1f, manager.ProgressBar.MaskTransform.localScale.x);

        Assert.Equal(StageType.Stage4, Stages.Current);
        Assert.True(manager.SunRays.activeSelf);
        // After 6.5 s of sun, every hole's top shows and the basket is out. Filling the basket
        // finishes a four-stage level.
        Host.Run(6.5f);
        Assert.True(basket.gameObject.activeSelf);
        Assert.All(manager.Holes, h => Assert.True(h.Top.gameObject.activeSelf));
        IntoBasket(basket, manager.Holes.Select(h => h.Top.gameObject));
        AssertLevelDone(4);
    }
}
