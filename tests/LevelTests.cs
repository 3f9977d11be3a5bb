using UnityEngine;
using Xunit;
using static Scenes;

//Jobs 16 to 21: the level's objects, each on GameObjects as a scene holds it.
public class LevelTests : EngineTest
{
    [Fact]
    public void AlternatorGoesFromItsStartToItsEndAndBack()
    {
        var platform = Add<Alternator>(Make("Platform", 5, 5), ("startingPos", Vector3.zero), ("endingPos", new Vector3(2, 0, 0)), ("speed", 2f), ("waitTime", .5f));
        Host.Frame();
        Assert.Equal(Vector3.zero, platform.transform.position);
        Host.Run(1f);
        Assert.Equal(1f, platform.transform.position.x, 1);
        Host.Run(.5f);
        Assert.Equal(new Vector3(2, 0, 0), platform.transform.position);
        Host.Run(1.5f);
        Assert.Equal(Vector3.zero, platform.transform.position);
    }
}
