using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CharTests
{
    [Fact]
    public void floorCountChangedBehindItsHashIsNotPosted()
    {
        Engine.reset();
        Char character = new GameObject("Char").AddComponent<Char>();
        Engine.frame();
        Assert.True(character.isPostScore());

        character.activeFloor = 5;
        Assert.False(character.isPostScore());
    }
}
