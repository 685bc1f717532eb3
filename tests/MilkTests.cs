/*
 * Plays one whole milk round end to end. It builds the Milk mini-game with MiniGameTest's helpers
 * and wires each listener by hand. It then drags, clicks and sets animator states in the order the
 * game waits for. The numbers given to Build set the ProgressToDone of four stages, and
 * Stages.Current is checked after each stage.
 */
using System.Linq;
using UnityEngine;

public class MilkTests : MiniGameTest
{
    [Fact]
    public void ARoundOfMilkGoesFromTheHayToTheBottlesInTheBasket()
    {
        var manager = Build<MilkSceneManager>(ShopItemType.Milk, 2, 3, 3, 4);
        var basket = Basket(manager, 3);
        manager.SpawnPrefab = Template("Sparkles").transform;

        var cow = Part<Cow>("Cow");
        cow.SceneManager = manager;
        cow.Animator = cow.gameObject.AddComponent<Animator>();
        cow.Collider2D = cow.gameObject.AddComponent<BoxCollider2D>();
        // The cow takes clicks through MouseDownBehaviour, so Host.Click on the cow reaches
        // OnClick.
        cow.gameObject.AddComponent<MouseDownBehaviour>().MouseDown.AddListener(cow.OnClick);
        cow.Move = cow.gameObject.AddComponent<Move>();
        cow.Move.MovePosition = new Vector3(-4f, 0f, -1f);
        cow.Move.Speed = 5f;
        cow.HayDropzone = Part<Dropzone>("HayDropzone", cow);
        cow.HayDropzone.UseDropPosition = false;
        // A hay drop calls Eat. The can dropzone is typed EmptyCan to match the empty cans'
        // DragBehaviour; a drop destroys the dragged can and then shows the cow's can.
        cow.HayDropzone.OnDropEvent.AddListener(cow.Eat);
        cow.CanDropzone = Part<Dropzone>("CanDropzone", cow);
        cow.CanDropzone.Type = DropzoneType.EmptyCan;
        cow.CanDropzone.UseDropPosition = false;
        cow.CanDropzone.OnDropEvent.AddListener(cow.CanDropzone.DestroyDragItem);
        cow.CanDropzone.OnDropEvent.AddListener(cow.ShowEmptyCan);
        cow.Can = Part("Can", cow, false);
        cow.CanHint = Part("CanHint", cow, false);
        cow.Milk = Part("Milk", cow, false);
        cow.Tap = Part("Tap", cow, false);
        cow.SpawnParticles = Template("Splash", cow);
        cow.FullCanPrefab = Template("FullCan", cow);
        // Full cans are copied from this inactive template, and each copy can be dragged to a
        // Basket-type dropzone.
        Draggable(cow.FullCanPrefab, DropzoneType.Basket);
        manager.CanBasket = Basket(manager, 3).Reset;
        // Basket() points manager.Basket at the basket it builds, so after the can basket is built
        // the bottle basket is set back here.
        manager.Basket = basket.Reset;
        manager.CanBasket.name = "CanBasket";
        manager.CanBasket.GetComponent<Move>().MovePosition = new Vector3(4f, 0.5f, -3f);
        cow.FullCanPositions = Enumerable.Range(0, 3).Select(i => Part<Transform>("Shelf" + i)).ToList();
        // The three shelf points are spaced 0.3 apart on x, starting at x = 1.
        foreach (var (shelf, i) in cow.FullCanPositions.Select((s, i) => (s, i))) shelf.position = new Vector3(1f + 0.3f * i, 0.5f, -2f);
        manager.Cow = cow;

        // Each hay is tagged Hay and can be dragged to any dropzone type; the hays are stacked 0.3
        // apart on y.
        manager.Hans = Enumerable.Range(0, 2).Select(i =>
        {
            var hay = Part<Reset>("Hay" + i);
            hay.transform.position = new Vector3(-1.5f, -0.5f + 0.3f * i, -2f);
            Draggable(hay.gameObject, DropzoneType.All).tag = "Hay";
            return hay;
        }).ToList();
        manager.CansHolder = Part<Reset>("Cans");
        manager.CansHolder.IsDisableOnReset = true;
        var emptyCans = Enumerable.Range(0, 3).Select(i => Draggable(Part("EmptyCan" + i, manager.CansHolder), DropzoneType.EmptyCan)).ToList();

        var table = Part<Table>("Table");
        table.IsDisableOnReset = true;
        table.SceneManager = manager;
        table.Basket = basket.transform;
        table.BottleAnimator = Part<Animator>("Bottle", table);
        table.EmptyBottle = table.BottleAnimator.gameObject.AddComponent<Dropzone>();
        table.EmptyBottle.UseDropPosition = false;
        // UnityEvent listeners run in the order they were added, so the dragged item is hidden
        // before FillBottle runs.
        table.EmptyBottle.OnDropEvent.AddListener(() => table.EmptyBottle.SetActiveDragItem(false));
        table.EmptyBottle.OnDropEvent.AddListener(table.FillBottle);
        table.FullBottlePrefab = Template("FullBottle", table);
        Draggable(table.FullBottlePrefab, DropzoneType.Basket);
        table.FullBottlePositions = Enumerable.Range(0, 3).Select(i => Part<Transform>("BottleSlot" + i, table)).ToList();
        foreach (var (slot, i) in table.FullBottlePositions.Select((s, i) => (s, i))) slot.localPosition = new Vector3(-1f + 0.3f * i, 0.3f, -1f);
        table.TableCans = Enumerable.Range(0, 3).Select(i => Part<Reset>("TableCan" + i, table)).ToList();
        foreach (var can in table.TableCans) Draggable(can.gameObject, DropzoneType.All);
        manager.Table = table;

        // Enter runs Play and opens the scene through the cloud, leaving the game at Stage1.
        Enter();
        foreach (var hay in manager.Hans)
        {
            Host.Drag(hay.gameObject, cow.transform.position, cow.HayDropzone.gameObject);
            // The host sets the Eating state and then the Idle state, which the cow waits for; the
            // hay is inactive after 1 s.
            Host.SetAnimatorState(cow.Animator, "Eating");
            Host.Run(1f);
            Assert.False(hay.gameObject.activeSelf);
            Host.SetAnimatorState(cow.Animator, "Idle");
            Host.Run(0.2f);
        }

        Assert.Equal(StageType.Stage2, Stages.Current);
        Assert.True(manager.CansHolder.gameObject.activeSelf);
        foreach (var (emptyCan, i) in emptyCans.Select((c, i) => (c, i)))
        {
            Host.Drag(emptyCan.gameObject, cow.transform.position, cow.CanDropzone.gameObject);
            Assert.True(cow.Can.activeSelf);
            // Two clicks, each with a Milking then Idle cycle, fill one can. After 1.5 s more, the
            // count of FullCan copies equals the number of cans done so far.
            for (var click = 0; click < 2; click++)
            {
                Host.Click(cow.gameObject);
                Host.SetAnimatorState(cow.Animator, "Milking");
                Host.Run(0.5f);
                Host.SetAnimatorState(cow.Animator, "Idle");
                Host.Run(2.2f);
            }
            Host.Run(1.5f);
            Assert.Equal(i + 1, Copies("FullCan").Count());
        }

        Assert.Equal(StageType.Stage3, Stages.Current);
        Host.Run(1.5f);
        Assert.True(manager.CanBasket.gameObject.activeSelf);
        var canBasket = manager.CanBasket.GetComponent<Basket>();
        // IntoBasket works on a copied list, so items can leave the scene while it iterates.
        IntoBasket(canBasket, Copies("FullCan"));

        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(2f);
        Assert.True(table.gameObject.activeSelf);
        foreach (var can in table.TableCans)
        {
            // Each table can is hidden once it is dropped on the bottle. After the Idle state the
            // bottle dropzone is active again; the state is then set back to Filling before the
            // next can.
            Host.Drag(can.gameObject, table.EmptyBottle.transform.position, table.EmptyBottle.gameObject);
            Assert.False(can.gameObject.activeSelf);
            Host.Run(0.6f);
            Host.SetAnimatorState(table.BottleAnimator, "Idle");
            Host.Run(2f);
            Assert.True(table.EmptyBottle.gameObject.activeSelf);
            Host.SetAnimatorState(table.BottleAnimator, "Filling");
        }
        IntoBasket(basket, Copies("FullBottle"));
        // Putting the bottles in still leaves Stage4 as the current stage. After 0.5 s the
        // basket's scale is 0.7, 0.7, 1, and AssertLevelDone then expects the four stage values
        // from 0 followed by LevelEnd.
        Assert.Equal(StageType.Stage4, Stages.Current);
        Host.Run(0.5f);
        Assert.Equal(new Vector3(0.7f, 0.7f, 1f), basket.transform.localScale);
        AssertLevelDone(4);
    }
}
