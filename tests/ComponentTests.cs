using UnityEngine;
using Xunit;

/// <summary>
/// The small components of the scene.
/// </summary>
public class ComponentTests : GameTest
{
    [Fact]
    public void CameraFollowsGunFiresShadowCopiesDustSortsAndHurdlesSoundOnLanding()
    {
        Start();
        Run("wait 1");
        string landing = Log;
        Assert.Equal("Foreground", GameObject.Find("Dust").GetComponent<Renderer>().sortingLayerName);

        GameObject.Find("GUIScore").GetComponent<GUIText>().text = "12.34 s";
        Run("key LeftControl");
        Assert.Equal("12.34 s", GameObject.Find("GUIScoreShadow").GetComponent<GUIText>().text);
        Assert.Equal(20, GameObject.Find("Rocket(Clone)").rigidbody2D.velocity.x);

        Run("key Return", "wait 2.6", "key LeftArrow", "wait 0.02", "key RightArrow", "wait 1");
        Assert.True(Game.player.transform.position.x > 1);
        Assert.Equal(Game.player.transform.position.x + 3, Camera.main.transform.position.x, 3);

        // each of the ten hurdles drops onto the ground at the start and is heard
        Assert.Equal(10, landing.Split("Sound: silence volume 0.").Length - 1);
    }
}
