/*
 * Checks two small mechanics with fixed numbers: how fast Move travels and when it completes, and
 * how ObjectPool reuses the copies returned to it.
 */
using UnityEngine;

public class MoveAndPoolTests : GameTest
{
    [Fact]
    public void MoveGoesToItsPositionAtSpeedThenFiresDoneAndFreesInput()
    {
        var move = New<Move>("Mover");
        move.MovePosition = new Vector3(1f, 0f, 0f);
        move.Speed = 2f;
        var done = 0;
        move.OnMoveDone.AddListener(() => done++);

        // At speed 2 toward x = 1, 0.25 s covers about 0.5. After 0.5 s more the total passes the
        // 0.5 s the move needs, so it lands exactly on the target, fires once and unblocks input.
        move.StartMove();
        Host.Frame();
        Assert.True(GeneralSettings.IsBlockInput);
        Host.Run(0.25f);
        Assert.InRange(move.transform.position.x, 0.45f, 0.55f);
        Assert.Equal(0, done);

        Host.Run(0.5f);
        Assert.Equal(new Vector3(1f, 0f, 0f), move.transform.position);
        Assert.Equal(1, done);
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void PoolHandsOutAReturnedCopyAgainButNeverADestroyedOne()
    {
        var prefab = New<PooledObject>("Bubble");
        prefab.gameObject.SetActive(false);
        // The same prefab gives the same pool, and copies come out inactive.
        var pool = ObjectPool.GetPool(prefab);
        Assert.Same(pool, ObjectPool.GetPool(prefab));

        var first = pool.GetObject();
        Assert.NotSame(prefab, first);
        Assert.False(first.gameObject.activeSelf);
        first.gameObject.SetActive(true);
        first.ReturnToPool();
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, pool.GetObject());

        first.ReturnToPool();
        // A copy that was returned and then destroyed must not be handed out again; Host.Frame
        // lets the Destroy take effect.
        Object.Destroy(first.gameObject);
        Host.Frame();
        var next = pool.GetObject();
        Assert.NotSame(first, next);
        Assert.True(next != null);
    }
}
