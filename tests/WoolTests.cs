/*
 * Builds the wool mini-game from test parts and plays a round through three stages: shearing four
 * wool pieces from each of three sheep, spinning the wheel to make three balls of wool, and
 * putting the balls into the basket. Trigger raises the collision handlers by hand, and each
 * contact is raised on both the wool and the clipper. A second test stops the wheel partway
 * through a spin and checks that it can spin again after a reset.
 */
using System.Linq;
using UnityEngine;

public class WoolTests : MiniGameTest
{
    [Fact]
    public void ARoundOfWoolGoesFromShearingToTheBallsInTheBasket()
    {
        var manager = Build<WoolSceneManager>(ShopItemType.Wool, 12, 3, 3);
        manager.TrashHolder = Part("Trash");
        var basket = Basket(manager, 3);
        manager.GroundWool = Enumerable.Range(0, 3).Select(i => Part<Disolve>("GroundWool" + i)).ToList();

        manager.Sheep = Enumerable.Range(0, 3).Select(i =>
        {
            var sheep = Part<Sheep>("Sheep" + i);
            // Each sheep starts at x = 3 and walks to x = 0 at speed 5 when it is enabled.
            sheep.transform.position = new Vector3(3f, -0.5f, -1f);
            sheep.IsDisableOnReset = true;
            sheep.SceneManager = manager;
            sheep.Animator = sheep.gameObject.AddComponent<Animator>();
            sheep.MoveScript = sheep.gameObject.AddComponent<Move>();
            sheep.MoveScript.IsMoveOnEnable = true;
            sheep.MoveScript.MovePosition = new Vector3(0f, -0.5f, -1f);
            sheep.MoveScript.Speed = 5f;
            sheep.GroundWools = new Disolve[0];
            sheep.SheepWools = Enumerable.Range(0, 4).Select(p =>
            {
                var wool = Part<SheepWool>("Wool" + p, sheep);
                wool.transform.localPosition = new Vector3(-0.3f + 0.2f * p, 0.2f, -0.1f);
                wool.tag = "Wool";
                wool.Sheep = sheep;
                wool.Collider2D = wool.gameObject.AddComponent<BoxCollider2D>();
                wool.Sprite = wool.gameObject.AddComponent<SpriteRenderer>();
                return wool;
            }).ToArray();
            return sheep;
        }).ToList();

        var clipper = Part<Clipper>("Clipper");
        clipper.transform.position = new Vector3(-1.5f, -0.5f, -3f);
        clipper.Animator = clipper.gameObject.AddComponent<Animator>();
        clipper.Drag = Draggable(clipper.gameObject, DropzoneType.Ignore);
        clipper.Collider2D = clipper.GetComponent<BoxCollider2D>();
        // Starting and ending a drag switch the clipper's cutting on and off. A reset turns
        // dragging back on.
        clipper.Drag.OnBeginDragEvent.AddListener(() => clipper.OnDrag(true));
        clipper.Drag.OnEndDragEvent.AddListener(() => clipper.OnDrag(false));
        clipper.OnReset.AddListener(() => clipper.Drag.enabled = true);
        clipper.MoveScript = clipper.gameObject.AddComponent<Move>();
        clipper.MoveScript.Speed = 5f;
        manager.Clipper = clipper;

        var wheel = Part<MakeWool>("SpinningWheel");
        wheel.IsDisableOnReset = true;
        // The wheel is tied to the last sheep and needs two turns for each ball.
        wheel.Sheep = manager.Sheep[2];
        wheel.TrashHolder = manager.TrashHolder.transform;
        wheel.RotateCountToCreateWool = 2;
        wheel.Speed = 90f;
        wheel.Particles = Template("Sparkles");
        wheel.GroundWools = Enumerable.Range(0, 3).Select(i => Part<Disolve>("WheelWool" + i, wheel)).ToArray();
        wheel.WoolPoints = Enumerable.Range(0, 3).Select(i => Part<Transform>("WoolPoint" + i, wheel)).ToArray();
        foreach (var (point, i) in wheel.WoolPoints.Select((p, i) => (p, i))) point.localPosition = new Vector3(0.8f, 0.4f - 0.3f * i, -1f);
        wheel.WoolPrefab = Template("BallOfWool");
        wheel.WoolPrefab.AddComponent<Move>().Speed = 5f;
        wheel.WoolPrefab.AddComponent<Scale>().MaxSize = 1f;
        Draggable(wheel.WoolPrefab, DropzoneType.Basket);
        manager.Table = wheel;

        Enter();
        for (var sheepIndex = 0; sheepIndex < 3; sheepIndex++)
        {
            var sheep = manager.Sheep[sheepIndex];
            Host.Run(sheepIndex == 0 ? 1.5f : 6.5f);
            // Each sheep must stand at x = 0, with input free, before shearing starts. The first
            // sheep gets 1.5 s to arrive and later ones get 6.5 s.
            Assert.Equal(new Vector3(0f, -0.5f, -1f), sheep.transform.position);
            Assert.False(GeneralSettings.IsBlockInput);
            Host.BeginDrag(clipper.gameObject);
            Assert.Equal("Clipper", clipper.tag);
            foreach (var wool in sheep.SheepWools)
            {
                Host.DragTo(wool.transform.position);
                // Contact is raised on both sides and the cutting animation starts. Leaving after
                // 0.4 s keeps the wool on the sheep, but touching it again for another 0.4 s
                // removes it.
                Trigger(wool, clipper);
                Trigger(clipper, wool);
                Assert.True(clipper.Animator.GetBool("IsCutting"));
                Host.Run(0.4f);
                Trigger(wool, clipper, "OnTriggerExit2D");
                Trigger(clipper, wool, "OnTriggerExit2D");
                Assert.True(wool.gameObject.activeSelf);
                Trigger(wool, clipper);
                Host.Run(0.4f);
                Assert.False(wool.gameObject.activeSelf);
            }
            // Once the fourth piece is cut, releasing the clipper disables its drag and leaves
            // input blocked.
            Host.EndDrag();
            Assert.False(clipper.Drag.enabled);
            Assert.True(GeneralSettings.IsBlockInput);
        }
        Host.Run(1f);
        // One second later the last sheep has moved to x = -3, and the round is in Stage2.
        Assert.Equal(new Vector3(-3f, -0.5f, -1f), manager.Sheep[2].transform.position);

        Assert.Equal(StageType.Stage2, Stages.Current);
        Host.Run(6f);
        Assert.True(wheel.gameObject.activeSelf);
        for (var ball = 1; ball <= 3; ball++)
        {
            // A drag from the wheel's position to 0.3 up and to the right counts as one turn,
            // given 1.1 s. Two turns plus another 1.5 s add one ball copy, and the third ball ends
            // at the last wool point.
            for (var spin = 0; spin < 2; spin++)
            {
                Host.BeginDrag(wheel.gameObject);
                Host.DragTo(wheel.transform.position + new Vector3(0.3f, 0.3f, 0f));
                Host.EndDrag();
                Host.Run(1.1f);
            }
            Host.Run(1.5f);
            Assert.Equal(ball, Copies("BallOfWool").Count);
        }
        Assert.Equal(wheel.WoolPoints[2].position, Copies("BallOfWool").Last().transform.position);

        Assert.Equal(StageType.Stage3, Stages.Current);
        Host.Run(1.5f);
        Assert.True(basket.gameObject.activeSelf);
        IntoBasket(basket, Copies("BallOfWool"));
        AssertLevelDone(3);
    }

    [Fact]
    public void AWheelStoppedMidSpinSpinsAgainAfterItsReset()
    {
        Start();
        // OnValidate and one frame prepare the wheel on its own, without the parts built for a
        // full round.
        var wheel = New<MakeWool>("SpinningWheel");
        wheel.IsDisableOnReset = true;
        wheel.Speed = 90f;
        wheel.GroundWools = new Disolve[0];
        wheel.WoolPoints = new Transform[0];
        wheel.OnValidate();
        Host.Frame();
        void Spin()
        {
            Host.BeginDrag(wheel.gameObject);
            Host.DragTo(wheel.transform.position + new Vector3(0.3f, 0.3f, 0f));
            Host.EndDrag();
            Host.Run(0.2f);
        }

        Spin();
        // The wheel is hidden and reset 0.2 s into a spin, then shown again. A changed rotation
        // after the next spin shows that it still turns.
        wheel.Hide();
        wheel.ResetToDefault();
        wheel.gameObject.SetActive(true);
        var rotation = wheel.transform.rotation;
        Spin();
        Assert.NotEqual(rotation, wheel.transform.rotation);
    }
}
