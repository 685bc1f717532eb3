/*
 * Plays one fishing round. Fish swim across the water, and a click on the water sends the rod
 * down. A fish touching the rod is caught and counted on the list. In the second stage each listed
 * fish is dragged onto its place on the board. The boat holds the rod, the board and the list, and
 * the rod points back at the boat. Board drops call Board.Activate. Bubbles are checked last for
 * rising, vanishing at the top and coming back.
 */
using System.Linq;
using UnityEngine;

public class FishTests : MiniGameTest
{
    [Fact]
    public void ARoundOfFishingGoesFromTheRodToTheBoard()
    {
        var manager = Build<FishSceneManager>(ShopItemType.Fish, 3, 3);
        manager.ProgressBar = ProgressBar();
        manager.Background2 = Part("Background2", null, false);
        manager.Crab = Part<Reset>("Crab");
        manager.Crab.IsDisableOnReset = true;
        var basket = Basket(manager, 1);

        // The list sits at (1.5, 0.5, -2). Its plane moves at speed 5, and the list's OnMoveDone
        // runs when the plane arrives.
        var list = Part<FishList>("FishList");
        list.transform.position = new Vector3(1.5f, 0.5f, -2f);
        list.Transform = list.transform;
        list.CounterText = Part<TextMesh>("Counter", list);
        list.PlaneTransform = Part<Transform>("Plane", list);
        list.Plane = list.PlaneTransform.gameObject.AddComponent<Move>();
        list.Plane.Speed = 5f;
        list.Plane.OnMoveDone.AddListener(list.OnMoveDone);
        list.FishPoint = Part<Transform>("FishPoint", list);
        list.FishFlipPoint = Part<Transform>("FishFlipPoint", list);
        manager.FishList = list;

        // The board starts at (3, 0, -3) with a Move towards (0, 0, -3). Its three places are 0.5
        // apart. A drop on a place first destroys the dragged ship and then activates that place's
        // fish type.
        var board = Part<Board>("Board");
        board.transform.position = new Vector3(3f, 0f, -3f);
        board.SceneManager = manager;
        var boardMove = board.gameObject.AddComponent<Move>();
        boardMove.MovePosition = new Vector3(0f, 0f, -3f);
        boardMove.Speed = 5f;
        var types = new[] { FishType.Red, FishType.Blue, FishType.Yellow };
        board.FishItems = types.Select((type, i) =>
        {
            var place = Part<Reset>(type + "Place", board);
            place.transform.localPosition = new Vector3(-0.5f + 0.5f * i, 0f, 0f);
            var dropzone = place.gameObject.AddComponent<Dropzone>();
            dropzone.UseDropPosition = false;
            dropzone.OnDropEvent.AddListener(dropzone.DestroyDragItem);
            dropzone.OnDropEvent.AddListener(() => board.Activate(type));
            return new FishItem
            {
                Type = type, ResetScript = place, Transform = place.transform,
                BoxCollider2D = place.gameObject.AddComponent<BoxCollider2D>(),
                Sprites = new[] { place.gameObject.AddComponent<SpriteRenderer>() }
            };
        }).ToList();
        manager.Board = board;
        // One draggable ship template per fish type sits under the list. The second stage matches
        // each ship to its place by the name prefix type + "OnList".
        list.FishItems = types.Select(type =>
        {
            var ship = Template(type + "OnList", list).AddComponent<BoardShip>();
            ship.Transform = ship.transform;
            ship.DragBehaviour = Draggable(ship.gameObject, DropzoneType.All);
            ship.Collider2D = ship.GetComponent<BoxCollider2D>();
            ship.Sprites = new[] { ship.gameObject.AddComponent<SpriteRenderer>() };
            return new FishListItem { Type = type, Item = ship };
        }).ToList();

        var boat = Part<Boat>("Boat");
        boat.SceneManager = manager;
        boat.Board = board;
        boat.FishBoard = list;
        boat.RodButton = Part<MouseDownBehaviour>("Water");
        var rod = Part<FishRodBehaviour>("Rod", boat);
        rod.transform.position = new Vector3(0f, 0.6f, -2f);
        rod.tag = "FishRod";
        rod.gameObject.AddComponent<BoxCollider2D>();
        rod.Boat = boat;
        rod.FishPoint = Part<Transform>("Hook", rod);
        boat.FishRod = rod;
        // The three fish start at x = 2, at y -0.2, -0.4 and -0.6, and are turned off on reset.
        // Each round takes the first active fish as the one in play.
        boat.FishList = types.Select((type, i) =>
        {
            var fish = Part<Fish>(type + "Fish");
            fish.transform.position = new Vector3(2f, -0.2f - 0.2f * i, -1f);
            fish.IsDisableOnReset = true;
            fish.Type = type;
            fish.BoxCollider2D = fish.gameObject.AddComponent<BoxCollider2D>();
            return fish;
        }).ToList();
        manager.Boat = boat;

        var bubbles = Part<BubbleSpawner>("Bubbles");
        bubbles.BubblePrefab = Template("Bubble").AddComponent<Bubble>();
        bubbles.BubblePrefab.Sprites = new[] { new Sprite { name = "Bubble" } };
        bubbles.BubblePrefab.SpriteRenderer = bubbles.BubblePrefab.gameObject.AddComponent<SpriteRenderer>();
        // With equal minimum and maximum, bubbles spawn every 0.5 s. That is the wait the last
        // check allows for a popped bubble to show again.
        bubbles.MinSpawnTime = 0.5f;
        bubbles.MaxSpawnTime = 0.5f;
        var top = Collider("Top", "Destroy");
        var respawn = Collider("Edge", "Respawn");

        Enter();
        Host.Run(1.5f);
        // A fish moves towards smaller x, and triggering the Edge collider takes it out of play
        // before the rounds begin.
        var swimming = boat.FishList.First(f => f.gameObject.activeSelf);
        var x = swimming.transform.position.x;
        Host.Run(0.5f);
        Assert.True(swimming.transform.position.x < x);
        Trigger(swimming, respawn);
        Assert.False(swimming.gameObject.activeSelf);

        var caught = new System.Collections.Generic.List<FishType>();
        // Each round waits one second and clicks the water below the rod, then expects the rod to
        // be moving down 0.6 s later. The fish touching the rod is caught and parented to it.
        // After 2.5 s the list counter shows the number caught so far, and the rod is no longer
        // returning.
        while (Stages.Current == StageType.Stage1)
        {
            Host.Run(1f);
            var fish = boat.FishList.First(f => f.gameObject.activeSelf);
            Host.Click(boat.RodButton.gameObject, new Vector3(0f, -0.5f, -2f));
            Host.Run(0.6f);
            Assert.True(rod.IsMove);
            Assert.True(rod.transform.position.y < 0.6f);
            Trigger(fish, rod);
            Assert.True(boat.IsFishCatch);
            Assert.Same(rod.transform, fish.transform.parent);
            Host.Run(2.5f);
            caught.Add(fish.Type);
            Assert.Equal(caught.Count.ToString(), list.CounterText.text);
            Assert.False(rod.IsReturn);
        }
        Assert.Equal(1f, manager.ProgressBar.MaskTransform.localScale.x);

        Assert.Equal(StageType.Stage2, Stages.Current);
        Host.Run(1.5f);
        Assert.True(basket.gameObject.activeSelf);
        Assert.False(boat.RodButton.gameObject.activeSelf);
        // ToList takes the ships before any drop. Each ship is dragged onto the place of its own
        // type, and one frame later that place is active.
        foreach (var ship in list.Items.ToList())
        {
            Assert.True(ship.Collider2D.enabled);
            var place = board.FishItems.First(p => ship.name.StartsWith(p.Type + "OnList")).Transform;
            Host.Drag(ship.gameObject, place.position, place.gameObject);
            Host.Frame();
            Assert.True(board.FishItems.First(p => p.Transform == place).IsActive);
        }
        // One second after the last drop, the board is expected at this exact position.
        Host.Run(1f);
        Assert.Equal(new Vector3(2.5f, 0.107f, -3.418f), board.transform.position);

        // A bubble rises from frame to frame, is turned off on touching the Top collider, and is
        // active again after the 0.5 s spawn gap.
        var bubble = bubbles.GetComponentInChildren<Bubble>();
        var y = bubble.transform.position.y;
        Host.Frame();
        Assert.True(bubble.transform.position.y > y);
        Trigger(bubble, top);
        Assert.False(bubble.gameObject.activeSelf);
        Host.Run(0.5f);
        Assert.True(bubble.gameObject.activeSelf);
        AssertLevelDone(2);
    }
}
