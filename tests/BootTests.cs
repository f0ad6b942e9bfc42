using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootWithNoSavedFilesGivesTheDefaults()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();

        Assert.Same(hub, CarryoverInfo.Instance);
        Assert.Equal(1, hub.furthestLevel);
        Assert.Equal("english", hub.gameplaySettings.language);
        Assert.Equal(KeyCode.Mouse0, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.power1, 0));
        Assert.True(hub.hasStarted);
    }
}
