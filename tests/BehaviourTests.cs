/*
 * Tests each behaviour the scenes are built from on its own: mouse-down and vector click events,
 * progress-triggered events, dropzones, dragged items, the hand controller and clickable enemies.
 * Each test builds bare objects with the GameTest helpers and drives them with Host clicks, drags,
 * frames and timed runs. Most tests record what fires into a list, so that both which events fire
 * and in what order can be asserted. GeneralSettings.IsBlockInput is static state; some tests set
 * it directly, and the drag tests show dragged items setting and clearing it on their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>The rules of the behaviours that the scenes rest on.</summary>
public class BehaviourTests : GameTest
{
    /// <summary>A scene manager with stages only, for the parts that hear its stages and progress.</summary>
    private class StagesOnly : BaseSceneManager
    {
        /// <summary>
        /// Both overrides are empty, so an update only runs the base class's own stage and progress
        /// bookkeeping.
        /// </summary>
        protected override void OnUpdateProgress(StageType currentStage, int progress) { }

        protected override void OnStageChange(StageType stage) { }
    }

    /// <summary>
    /// New&lt;BoxCollider2D&gt; gives the item a collider before the DragBehaviour is added, and
    /// IsReturnOnFail sends an item that no zone takes back to where it started.
    /// </summary>
    private static DragBehaviour Item(string name, DropzoneType type)
    {
        var item = New<BoxCollider2D>(name).gameObject.AddComponent<DragBehaviour>();
        item.Type = type;
        item.IsReturnOnFail = true;
        return item;
    }

    [Fact]
    public void MouseBehavioursFireOnAClickTheDelayedOnesLaterAndNothingWhileInputIsBlocked()
    {
        MainCamera();
        var button = New<MouseDownBehaviour>("Button");
        var fired = new List<string>();
        button.MouseDown.AddListener(() => fired.Add("down"));
        // The expected text is the pointer x written with no decimals.
        button.MouseDownWithData.AddListener(data => fired.Add($"data {data.position.x:F0}"));
        var later = new MouseDownEventHandler { WaitForSeconds = 0.5f, Event = new UnityEvent() };
        later.Event.AddListener(() => fired.Add("later"));
        var now = new MouseDownEventHandler { Event = new UnityEvent() };
        now.Event.AddListener(() => fired.Add("now"));
        // The delayed handler is listed first yet fires last: at the click only "now" fires, and
        // "later" waits for its 0.5 seconds.
        button.Events = new List<MouseDownEventHandler> { later, now };

        var pad = New<Vector3MouseBehaviour>("Pad");
        pad.MouseClick.AddListener(() => fired.Add("pad"));
        var sent = new Vector3EventHandler { Value = new Vector3(1f, 2f, 3f), WaitForSeconds = 0.2f, Event = new Vector3Event() };
        sent.Event.AddListener(v => fired.Add($"vector {v}"));
        pad.Events = new[] { sent };

        Host.Click(button.gameObject);
        Host.Click(pad.gameObject);
        // Only the undelayed events have fired right after the clicks.
        Assert.Equal(new[] { "down", "data 960", "now", "pad" }, fired);
        Host.Run(0.5f);
        // The pad's vector event, due after 0.2 seconds, lands before the button's event due after
        // 0.5 seconds.
        Assert.Equal(new[] { "down", "data 960", "now", "pad", "vector (1.00, 2.00, 3.00)", "later" }, fired);

        fired.Clear();
        // While input is blocked neither the clicks nor any delayed event fire.
        GeneralSettings.IsBlockInput = true;
        Host.Click(button.gameObject);
        Host.Click(pad.gameObject);
        Host.Run(0.5f);
        Assert.Empty(fired);
        // IsIgnoreInputBlock lets this button through the block; the pad is not clicked again
        // here.
        button.IsIgnoreInputBlock = true;
        Host.Click(button.gameObject);
        Assert.Equal(new[] { "down", "data 960", "now" }, fired);
    }

    [Fact]
    public void OnProgressUpdateFiresAtItsStageAndProgress()
    {
        var scene = new GameObject("Scene");
        // The scene is built inactive and switched on only after every component is wired.
        scene.SetActive(false);
        var manager = scene.AddComponent<StagesOnly>();
        // Stage 1 is done after one progress step and stage 2 after three.
        manager.Stages = new List<SceneStage> { new SceneStage { ProgressToDone = 1 }, new SceneStage { ProgressToDone = 3 } };
        manager.Basket = scene.AddComponent<Reset>();
        var fired = new List<string>();
        var onEntry = scene.AddComponent<OnProgressUpdate>();
        onEntry.SceneManager = manager;
        onEntry.Stage = StageType.Stage2;
        onEntry.InvokeEvent.AddListener(() => fired.Add("entry"));
        var onSecond = scene.AddComponent<OnProgressUpdate>();
        onSecond.SceneManager = manager;
        onSecond.Stage = StageType.Stage2;
        onSecond.Progress = 2;
        onSecond.Delay = 0.5f;
        onSecond.Vector = Vector3.up;
        onSecond.Vector3Event.AddListener(v => fired.Add($"second {v}"));
        scene.SetActive(true);

        // Time alone fires nothing; both handlers wait for progress.
        Host.Run(1.1f);
        Assert.Empty(fired);
        // The first update finishes stage 1, so stage 2 begins and the handler with no Progress
        // set fires at once.
        manager.UpdateProgress();
        Assert.Equal(new[] { "entry" }, fired);
        manager.UpdateProgress();
        // These two updates bring stage 2 to progress 2, which starts the second handler's
        // 0.5-second delay; stage 2 needs 3, so it does not end.
        manager.UpdateProgress();
        Assert.Equal(new[] { "entry" }, fired);
        Host.Run(0.5f);
        // The handler sends its own Vector, here Vector3.up.
        Assert.Equal(new[] { "entry", "second (0.00, 1.00, 0.00)" }, fired);
    }

    [Fact]
    public void ADropzoneTakesItsTypeOrAnyInAnAllZoneUpToItsLimitAndTellsTheItem()
    {
        MainCamera();
        var zone = New<Dropzone>("SeedZone");
        zone.Type = DropzoneType.Seed;
        zone.MaxDropCount = 1;
        // The seed zone's DropPosition is a world position.
        zone.DropPosition = new Vector3(0.5f, 0.5f, -1f);
        var all = New<Dropzone>("AllZone");
        all.transform.position = new Vector3(1f, 0f, 0f);
        // With UseLocalPosition the drop position is taken from the zone: (1, 0, 0) plus (0.5,
        // 0.5, -1) gives the (1.5, 0.5, -1) asserted for the carrot below.
        all.UseLocalPosition = true;
        all.DropPosition = new Vector3(0.5f, 0.5f, -1f);
        var drops = new List<string>();
        zone.OnDropEvent.AddListener(() => drops.Add("seed zone"));
        all.OnDropEvent.AddListener(() => drops.Add("all zone"));
        var seed = Item("Seed", DropzoneType.Seed);
        var carrot = Item("Carrot", DropzoneType.Basket);
        var shovel = Item("Shovel", DropzoneType.Ignore);
        var told = new List<string>();
        foreach (var item in new[] { seed, carrot, shovel })
        {
            item.transform.position = new Vector3(-0.5f, 0f, -1f);
            item.OnSccessfullDropEvent.AddListener(() => told.Add(item.name + " taken"));
            item.OnDropFailedEvent.AddListener(() => told.Add(item.name + " refused"));
        }
        // A frame runs before any drag so that the new items are set up first.
        Host.Frame();

        // A Basket item in a Seed zone is refused and goes back to its start.
        Host.Drag(carrot.gameObject, zone.transform.position, zone.gameObject);
        Assert.Equal(new Vector3(-0.5f, 0f, -1f), carrot.transform.position);
        Host.Drag(seed.gameObject, zone.transform.position, zone.gameObject);
        // The zone keeps the item it took and puts it at its DropPosition.
        Assert.Same(seed, zone.DragItem);
        Assert.Equal(zone.DropPosition, seed.transform.position);
        Host.Run(0.5f);
        var other = Item("OtherSeed", DropzoneType.Seed);
        other.OnDropFailedEvent.AddListener(() => told.Add("OtherSeed refused"));
        Host.Frame();
        // The seed zone already holds one item, its MaxDropCount, so a second seed is refused.
        Host.Drag(other.gameObject, zone.transform.position, zone.gameObject);

        // The all zone takes a Basket item that the seed zone refused.
        Host.Drag(carrot.gameObject, all.transform.position, all.gameObject);
        Host.Run(0.5f);
        // The all zone still refuses the Ignore-typed shovel.
        Host.Drag(shovel.gameObject, all.transform.position, all.gameObject);
        Host.Run(0.5f);
        Host.Drop(shovel.gameObject, all.gameObject);
        GeneralSettings.IsBlockInput = true;
        Host.Drop(carrot.gameObject, all.gameObject);

        Assert.Equal(new[] { "seed zone", "all zone" }, drops);
        Assert.Equal(new[] { "Carrot refused", "Seed taken", "OtherSeed refused", "Carrot taken", "Shovel refused" }, told);
        Assert.Equal(new Vector3(1.5f, 0.5f, -1f), carrot.transform.position);
        // Dropping an item onto the zone leaves the zone where it was.
        Assert.Equal(new Vector3(1f, 0f, 0f), all.transform.position);
        zone.DestroyDragItemOnReset = true;
        // With DestroyDragItemOnReset set, Reset empties DragItem and destroys the seed.
        zone.Reset();
        Assert.Null(zone.DragItem);
        Host.Frame();
        // The destroy shows only after a frame; == null then holds because the Object stub treats
        // a destroyed object as equal to null.
        Assert.True(seed == null);
    }

    [Fact]
    public void ADraggedItemFollowsThePointerWithinItsBoundsAndLocksAndGoesBackWhenNotTaken()
    {
        MainCamera();
        var holder = New<Transform>("Holder");
        var item = Item("Item", DropzoneType.Seed);
        item.transform.SetParent(holder);
        // The parent is set before the position, so (0, 0, -1) is the item's world start and the
        // point it returns to.
        item.transform.position = new Vector3(0f, 0f, -1f);
        item.BlockByPosition = true;
        item.BottomLeftPosition = new Vector3(-1f, -0.5f, 0f);
        item.TopRightPosition = new Vector3(1f, 0.5f, 0f);
        item.DragOffset = new Vector3(0f, 0.1f, 0f);
        var events = new List<string>();
        item.OnBeginDragEvent.AddListener(() => events.Add("begin"));
        item.OnEndDragEvent.AddListener(() => events.Add("end"));
        Host.Frame();

        Host.BeginDrag(item.gameObject);
        // Beginning a drag takes the item out of its holder and turns its collider off.
        Assert.Null(item.transform.parent);
        Assert.False(item.GetComponent<Collider2D>().enabled);
        Host.DragTo(new Vector3(0.5f, 0.2f, 0f));
        // The pointer (0.5, 0.2) plus DragOffset (0, 0.1) gives (0.5, 0.3), and the item keeps its
        // z of -1.
        Assert.True(new Vector3(0.5f, 0.3f, -1f) == item.transform.position, item.transform.position.ToString());
        Host.DragTo(new Vector3(1.5f, 0.8f, 0f));
        // The pointer plus the offset, (1.5, 0.9), is clamped to the top right corner of the
        // bounds, (1, 0.5).
        Assert.True(new Vector3(1f, 0.5f, -1f) == item.transform.position, item.transform.position.ToString());
        item.BlockX = true;
        Host.DragTo(new Vector3(0.2f, -0.2f, 0f));
        // BlockX keeps x at 1 while y follows the pointer: -0.2 plus 0.1 gives -0.1, inside the
        // bounds.
        Assert.True(new Vector3(1f, -0.1f, -1f) == item.transform.position, item.transform.position.ToString());
        Host.EndDrag();

        Assert.True(item.GetComponent<Collider2D>().enabled);
        // With no zone to take it, the item goes back; input stays blocked on the way and is free
        // again once it has arrived.
        Assert.True(GeneralSettings.IsBlockInput);
        Host.Run(0.3f);
        Assert.True(new Vector3(0f, 0f, -1f) == item.transform.position, item.transform.position.ToString());
        Assert.False(GeneralSettings.IsBlockInput);
        // One drag gives exactly one begin and one end.
        Assert.Equal(new[] { "begin", "end" }, events);
    }

    [Fact]
    public void ADragCutShortByABlockOrADisableEndsAndLeavesInputAsItWas()
    {
        MainCamera();
        var item = Item("Item", DropzoneType.Seed);
        item.transform.position = new Vector3(0f, 0f, -1f);
        var collider = item.GetComponent<Collider2D>();
        var ends = 0;
        item.OnEndDragEvent.AddListener(() => ends++);
        Host.Frame();

        // Let go while input is blocked: the drag ends where the item is, with no return.
        Host.BeginDrag(item.gameObject);
        Host.DragTo(new Vector3(0.5f, 0f, 0f));
        // The block is lifted again right after the release, so only the release itself happens
        // while input is blocked.
        GeneralSettings.IsBlockInput = true;
        Host.EndDrag();
        GeneralSettings.IsBlockInput = false;
        Assert.False(item.IsDragStarted);
        Assert.True(collider.enabled);
        Host.Run(0.5f);
        // After half a second the item is still where it was let go.
        Assert.True(new Vector3(0.5f, 0f, -1f) == item.transform.position, item.transform.position.ToString());

        // Disabled mid-drag: its collider is back on for the next drag.
        Host.BeginDrag(item.gameObject);
        item.gameObject.SetActive(false);
        item.gameObject.SetActive(true);
        Assert.True(collider.enabled);
        // Turning the object off mid-drag ends that drag, the second end counted here.
        Assert.Equal(2, ends);

        // Disabled while going back after a failed drop: input is free again.
        Host.Drag(item.gameObject, new Vector3(-0.5f, 0.3f, 0f));
        Assert.True(GeneralSettings.IsBlockInput);
        item.gameObject.SetActive(false);
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void TheHandHandsOutACopyOfItsItemAndTakesAnItemBack()
    {
        var holder = new GameObject("Holder");
        // The holder is inactive while the hand is built and is switched on after the template is
        // set up.
        holder.SetActive(false);
        var controller = Hand(holder.transform);
        var hand = controller.gameObject;
        controller.ItemPosition.localPosition = new Vector3(0f, -0.2f, 0f);
        var template = New<SpriteRenderer>("Watering can");
        template.sprite = new Sprite { name = "Can" };
        template.gameObject.AddComponent<MouseDownBehaviour>();
        template.gameObject.AddComponent<Move>().Speed = 5f;
        template.gameObject.SetActive(false);
        holder.SetActive(true);
        hand.SetActive(true);

        // SetItem hands out a copy: active though the template is inactive, parented to the hand,
        // and placed at the given offset plus ItemPosition, (0.1, 0, 0) plus (0, -0.2, 0) giving
        // (0.1, -0.2, 0).
        var copy = controller.SetItem(template.gameObject, new Vector3(0.1f, 0f, 0f), false);
        Assert.NotSame(template.gameObject, copy);
        Assert.True(copy.activeSelf);
        Assert.Same(hand.transform, copy.transform.parent);
        Assert.True(copy.transform.position == new Vector3(0.1f, -0.2f, 0f));
        Assert.Equal("HandIn", hand.GetComponent<Animation>().playing);
        Host.Click(copy);
        // Clicking the handed-out copy sends the hand out.
        Assert.Equal("HandOut", hand.GetComponent<Animation>().playing);

        var given = New<Move>("Seed bag");
        given.transform.position = new Vector3(1f, -1f, 0f);
        given.Speed = 5f;
        var back = 0;
        controller.OnItemInHandEvent.AddListener(() => back++);
        // Taking an item back plays HandIn again; after 1.6 seconds the item is parented to the
        // hand at the item position and still shown.
        controller.ReturnItem(ReturnHandItemType.Disable, given.gameObject);
        Assert.Equal("HandIn", hand.GetComponent<Animation>().playing);
        Host.Run(1.6f);
        Assert.Same(hand.transform, given.transform.parent);
        Assert.True(given.transform.position == new Vector3(0.1f, -0.2f, 0f));
        Assert.True(given.gameObject.activeSelf);
        Host.Run(1f);
        // With ReturnHandItemType.Disable the item is hidden a second later, and OnItemInHandEvent
        // has fired once.
        Assert.False(given.gameObject.activeSelf);
        Assert.Equal(1, back);
    }

    [Fact]
    public void AnEnemyClickedLeavesParticlesAndHidesOrIsDestroyed()
    {
        var prefabs = new GameObject("Prefabs");
        // The prefab holder is inactive, so the particle template under it stays inactive.
        prefabs.SetActive(false);
        var particles = New<ParticleSystem>("Feathers", prefabs.transform);
        particles.transform.position = new Vector3(0f, 0f, -5f);
        var crow = New<Enemy>("Crow");
        crow.transform.position = new Vector3(1f, 0.5f, -1f);
        var bug = New<Enemy>("Bug");
        bug.IsDestroyOnClick = true;
        var safe = New<Enemy>("Butterfly");
        foreach (var enemy in new[] { crow, bug, safe }) enemy.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(enemy.OnClick);
        crow.DeathParticles = bug.DeathParticles = particles.transform;

        Host.Click(crow.gameObject);
        var left = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Feathers(Clone)");
        // The copy takes the crow's x and y and keeps the template's z of -5.
        Assert.Equal(new Vector3(1f, 0.5f, -5f), left.position);
        Assert.False(crow.gameObject.activeSelf);
        Host.Click(bug.gameObject);
        Host.Click(safe.gameObject);
        Host.Frame();
        // IsDestroyOnClick destroys the bug instead of hiding it, seen after a frame.
        Assert.True(bug == null);
        // The butterfly has no DeathParticles and stays shown after its click.
        Assert.True(safe.gameObject.activeSelf);
        Host.Run(1f);
        // The particle copy is gone within a second.
        Assert.True(left == null);
    }
}
