/*
 * Loads a scene whose builder makes a Maps object priced 0, 400 and 900, unlocks map 1 and
 * completes map 0, then loads the scene again and checks that map 1 is unlocked and accessible,
 * that map 2 is neither and costs 900, and that nothing was logged as an error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapsTests
{
    [Fact]
    public void MapProgressIsSavedAndReadAfterTheSceneLoadsAgain()
    {
        World.Fresh();
        Host.AddScene("Progress", () => Host.Set(new GameObject("Maps").AddComponent<Maps>(), "priceMaps", new[] { 0, 400, 900 }));
        SceneManager.LoadScene("Progress");
        Host.Frame();

        Maps.Unlock(1);
        Maps.Completed(0);
        SceneManager.LoadScene("Progress");
        Host.Frame();

        Assert.True(Maps.GetUnlock(1));
        Assert.True(Maps.GetAccess(1));
        Assert.False(Maps.GetUnlock(2));
        Assert.False(Maps.GetAccess(2));
        Assert.Equal(900, Maps.GetPriceMap(2));
        Assert.Empty(Host.Errors);
    }
}
