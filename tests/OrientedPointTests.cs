/*
 * WorldToLocal must undo LocalToWorld for a point turned on all three axes, whose mapping is more
 * than an offset by position.
 */
using UnityEngine;
using Xunit;

public class OrientedPointTests
{
    [Fact]
    public void WorldToLocalUndoesLocalToWorldForARotatedPoint()
    {
        var point = new OrientedPoint(new Vector3(3, -2, 7), new Vector3(30, 120, 45));
        var local = new Vector3(1.5f, 0.25f, -4);

        var world = point.LocalToWorld(local);

        Assert.NotEqual(local + point.position, world);
        Assert.Equal(local, point.WorldToLocal(world));
    }
}
