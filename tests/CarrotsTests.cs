/*
 * Plays one carrot round from start to end against a scene wired by hand. Moles are clicked away
 * until the first stage ends, the seed bag is dragged over each bed, each bed is watered from the
 * hose, and the grown carrots go into the basket. Between the stages it checks the state one stage
 * hands to the next: the full progress bar, the open seed dropzones and the shown carrots. The
 * holes, the seed bag and the hose all report to one manager, whose stage the assertions read
 * through Stages.Current.
 */
using System.Linq;
using UnityEngine;

public class CarrotsTests : MiniGameTest
{
    [Fact]
    public void ARoundOfCarrotsGoesFromTheMolesToTheBasket()
    {
        var manager = Build<CarrotsSceneManager>(ShopItemType.Carrot, 8, 3, 3, 3);
        manager.RightFitter = Part("RightFitter", null, false);
        manager.SeedsHolder = Part("SeedsHolder");
        manager.Background = Part<Reset>("Background");
        manager.ProgressBar = ProgressBar();
        manager.Hand = Hand();
        manager.HandSkin = new Sprite { name = "Farmer" };
        var basket = Basket(manager, 3);

        // Three holes stepped diagonally, at (-0.6, -0.2), (0, 0.1) and (0.6, 0.4). Each hole
        // sends a mole click to OnMoleClick and a drop on its seed dropzone to UpdateProgress, the
        // two entry points the first two stages go through.
        manager.Holes = Enumerable.Range(0, 3).Select(i =>
        {
            var hole = Part<Hole>("Hole" + i);
            hole.transform.localPosition = new Vector3(-0.6f + 0.6f * i, -0.2f + 0.3f * i, -0.5f);
            hole.SceneManager = manager;
            hole.Mole = Part("Mole", hole, false);
            hole.MoleAnimator = hole.Mole.AddComponent<Animator>();
            hole.Mole.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(hole.OnMoleClick);
            hole.ScaleScript = hole.gameObject.AddComponent<Scale>();
            hole.ScaleScript.MinSize = 0.8f;
            hole.ScaleScript.GrowFactor = 1f;
            hole.Earth = Part("Earth", hole);
            hole.EarthAnimator = hole.Earth.AddComponent<Animator>();
            hole.Particles = Template("Splash", hole);
            var dropzone = Collider("SeedsDropzone", "Dropzone", hole).gameObject.AddComponent<Dropzone>();
            dropzone.OnDropEvent.AddListener(hole.UpdateProgress);
            hole.SeedsDropzone = dropzone.gameObject;
            hole.Carrot = Part("Carrot", hole, false);
            Draggable(hole.Carrot, DropzoneType.Basket);
            return hole;
        }).ToList();

        // The bag's drag parent is SeedsHolder, and the second stage picks the bag up as that
        // holder's first child.
        var seeds = HandItem("SeedBag");
        var sowing = seeds.AddComponent<SeedBehaviour>();
        sowing.BoxCollider2D = seeds.AddComponent<BoxCollider2D>();
        sowing.DragBehaviour = Draggable(seeds, DropzoneType.Seed);
        sowing.DragBehaviour.Parent = manager.SeedsHolder.transform;
        sowing.DropSeeds = Part("FallingSeeds", sowing, false);
        sowing.AnimationCurveBehaviour = Grow(seeds);
        sowing.SceneManager = manager;
        manager.HandItem = seeds;
        manager.HandItem2 = HandItem("HoseInHand");
        manager.Hose = Hose(out var water);

        Enter();
        Assert.True(manager.ProgressBar.gameObject.activeSelf);
        // Each pass clicks every visible mole twice and then lets 0.3 s run. If a pass finds no
        // mole, the NotEmpty check fails the test instead of looping forever.
        while (Stages.Current == StageType.Stage1)
        {
            var moles = manager.Holes.Where(h => h.Mole.activeSelf).ToList();
            Assert.NotEmpty(moles);
            foreach (var hole in moles)
            {
                Host.Click(hole.Mole);
                Host.Click(hole.Mole);
            }
            Host.Run(0.3f);
        }
        Assert.Equal(1f, manager.ProgressBar.MaskTransform.localScale.x);
        Assert.False(manager.Background.gameObject.activeSelf);
        Assert.All(manager.Holes, h => Assert.True(h.SeedsDropzone.activeSelf));

        Assert.Equal(StageType.Stage2, Stages.Current);
        Assert.True(manager.Hand.gameObject.activeSelf);
        // Input is expected to be unblocked only after the hand's animation has ended and one more
        // second has passed.
        HandAnimationEnds(manager.Hand);
        Host.Run(1f);
        Assert.False(GeneralSettings.IsBlockInput);
        var bag = manager.SeedsHolder.transform.GetChild(0).gameObject;
        Host.BeginDrag(bag);
        // The stage is checked before each bed, so the round may move on to the third stage only
        // after the last of the three beds is sown.
        foreach (var hole in manager.Holes)
        {
            Assert.Equal(StageType.Stage2, Stages.Current);
            Host.DragTo(hole.transform.position);
            Trigger(bag.transform, hole.SeedsDropzone.transform);
            Host.Run(1.1f);
            // Held on over a sown bed, the bag sows it no more.
            Trigger(bag.transform, hole.SeedsDropzone.transform, "OnTriggerStay2D");
            Trigger(bag.transform, hole.SeedsDropzone.transform, "OnTriggerExit2D");
        }
        Host.EndDrag();

        Assert.Equal(StageType.Stage3, Stages.Current);
        Host.Run(1.5f);
        Assert.True(manager.Hose.gameObject.activeSelf);
        // Watering leaves each bed's earth animator in its Idle state, and all three animators are
        // enabled afterwards.
        WaterEach(manager.Hose.gameObject, water, manager.Holes, h => h.EarthAnimator, "Idle");
        Assert.All(manager.Holes, h => Assert.True(h.EarthAnimator.enabled));

        Assert.Equal(StageType.Stage4, Stages.Current);
        // Two seconds into the fourth stage, the basket and every carrot are shown. Putting the
        // three carrots in the basket finishes the four-stage level.
        Host.Run(2f);
        Assert.True(basket.gameObject.activeSelf);
        Assert.All(manager.Holes, h => Assert.True(h.Carrot.activeSelf));
        IntoBasket(basket, manager.Holes.Select(h => h.Carrot));
        AssertLevelDone(4);
    }
}
