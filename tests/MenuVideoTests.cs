/*
 * Checks that the menu's idle video starts once the two-second timeout passes without input, and
 * stops when the mouse moves. Starting or stopping it also shows or clears the target image and
 * hides or restores the cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuVideoTests
{
    [Fact]
    public void IdleVideoStartsAfterTimeoutAndStopsOnMouseMove()
    {
        EngineLoop.Reset();
        RawImage target = new GameObject("Video").AddComponent<RawImage>();
        Image overlay = new GameObject("Overlay").AddComponent<Image>();
        GameObject menu = TestScene.Make("Menu", typeof(VideoPlayer), typeof(VideoController));
        menu.GetComponent<VideoController>().Set("timeout", 2f).Set("target", target).Set("overlayImage", overlay);
        menu.SetActive(true);
        VideoPlayer player = menu.GetComponent<VideoPlayer>();

        EngineLoop.Run(1f);
        Assert.False(player.isPlaying);
        // 1 s plus 1.5 s puts the clock at 2.5 s, past the 2 s timeout.
        EngineLoop.Run(1.5f);
        Assert.True(player.isPlaying);
        Assert.Equal(Color.white, target.color);
        Assert.False(Cursor.visible);

        Input.SetMousePosition(new Vector3(100f, 100f, 0f));
        EngineLoop.Run(0.1f);
        Assert.False(player.isPlaying);
        Assert.Equal(Color.clear, target.color);
        Assert.True(Cursor.visible);
    }
}
