/*
 * Checks CommonArray's guarded adds: the same object twice is refused, as is another object with
 * an equal name, and re-adding an object after it is destroyed still leaves one entry.
 */
using UnityEngine;
using Xunit;

public class CommonArrayTests
{
    [Fact]
    public void ListsRefuseDuplicatesAndDestroyedItems()
    {
        Host.Reset();
        var list = new CommonArray();
        var a = new GameObject("a").transform;
        var b = new GameObject("a").transform;
        Assert.True(list.AddItemDifferentObject(a));
        Assert.False(list.AddItemDifferentObject(a));
        Assert.False(list.AddItemDifferentName(b));
        Object.Destroy(a.gameObject);
        Host.Step();
        list.AddItem(a);
        Assert.Single(list.items);
    }
}
