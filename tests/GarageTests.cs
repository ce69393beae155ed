/*
 * Tests a garage where car parts (door, hood, boot) get on-screen thumb buttons while a player is
 * within reach. The constructor builds the garage, runs two frames and walks the player next to
 * the car, so each test starts with buttons showing. Open clicks a part's button and checks that
 * the button is locked right after the click and usable again 0.6 s later. Other tests cover fade
 * and highlight alpha, duplicate thumbs, off-screen placement and dependent thumbs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : SceneTest
{
    readonly Garage g;

    public GarageTests()
    {
        g = Garage.Build();
        Host.Run(2);
        g.WalkTo(new Vector3(0, 1, -1));
    }

    void Open(string part)
    {
        g.ButtonOf(part).Click();
        Host.Run(2);
        Assert.False(g.ButtonOf(part).interactable);
        Host.RunSeconds(0.6f);
        Assert.True(g.ButtonOf(part).interactable);
    }

    [Fact]
    public void ButtonsInReachOpenAndClosePartsAndLeaveWithThePlayer()
    {
        Button door = g.ButtonOf("door");
        Assert.Equal(g.camera.WorldToScreenPoint(g.doorThumb.transform.position), door.transform.position);
        // The hood button depends on the door: it is hidden until the door opens and hidden again
        // once the door closes.
        Assert.False(g.ButtonOf("hood").gameObject.activeSelf);

        Open("door");
        Assert.Equal(Quaternion.Euler(0, 70, 0), g.door.transform.localRotation);
        Assert.Equal("door_opened", door.GetComponent<Image>().sprite.name);
        Assert.True(g.ButtonOf("hood").gameObject.activeSelf);

        Open("boot");
        Assert.Equal(new Vector3(0, 1.5f, -2.2f), g.boot.transform.localPosition);

        Open("door");
        Assert.Equal(Quaternion.identity, g.door.transform.localRotation);
        Assert.False(g.ButtonOf("hood").gameObject.activeSelf);
        Assert.Contains("[speaker] Door plays door_open (3D)", log);
        Assert.Contains("[speaker] Door plays door_close (3D)", log);

        // Walking 20 units away removes every thumb from the canvas container. Interact still
        // opens the door directly.
        g.WalkTo(new Vector3(0, 1, -20));
        Host.Run(1);
        Assert.Equal(0, g.canvas.container.childCount);

        g.door.Interact();
        Host.RunSeconds(0.6f);
        Assert.Equal(Quaternion.Euler(0, 70, 0), g.door.transform.localRotation);
    }

    [Fact]
    public void FadesEndOnTargetAndHighlightHoldsWithoutStacking()
    {
        g.canvas.SetInteractiveUIVisible(true);
        Host.RunSeconds(0.6f);
        // The fade-in ends exactly on 0.8, and each button's alpha is its own 0.5 scaled by that
        // value.
        Assert.Equal(0.8f, g.canvas.interactiveUIAlpha);
        Assert.Equal(0.5f * 0.8f, g.ButtonOf("boot").GetComponent<Image>().color.a, 5);

        g.canvas.SetInteractiveUIVisible(false);
        Host.RunSeconds(0.6f);
        // A second highlight during the first one's hold keeps alpha at 0.8 and does not stack.
        // Once the hold runs out, alpha settles at 0.01.
        g.canvas.HighlightInteractiveElements();
        Host.RunSeconds(4f);
        g.canvas.HighlightInteractiveElements();
        Assert.Equal(0.8f, g.canvas.interactiveUIAlpha);
        Host.RunSeconds(4.2f);
        Assert.Equal(0.01f, g.canvas.interactiveUIAlpha);

        // A hide request between two highlights does not win: alpha is still 0.8 after 1 s.
        g.canvas.HighlightInteractiveElements();
        g.canvas.SetInteractiveUIVisible(false);
        g.canvas.HighlightInteractiveElements();
        Host.RunSeconds(1f);
        Assert.Equal(0.8f, g.canvas.interactiveUIAlpha);
    }

    [Fact]
    public void ThumbIsShownOnceHoweverOftenItEnters()
    {
        PlayerBehaviour passenger = Inactive<PlayerBehaviour>("Passenger");
        passenger.radius = 3f;
        passenger.transform.position = new Vector3(0, 1, -1);
        passenger.gameObject.SetActive(true);
        Host.Run(1);

        // A second player within reach of the same three parts must not add duplicate thumbs.
        Assert.Equal(3, g.canvas.container.childCount);
    }

    [Fact]
    public void ThumbBehindTheCameraIsPlacedOffScreen()
    {
        g.camera.transform.position = new Vector3(0, 1.5f, 5);
        Host.Run(1);

        // With the camera moved behind the car, the door thumb is placed at twice the screen
        // height instead of at its projected point.
        Assert.Equal(Screen.height * 2, g.ButtonOf("door").transform.position.y);
    }

    [Fact]
    public void AttachDependedThumbIsTrueOnlyWhenNewlyAdded()
    {
        // The door already holds the hood's thumb as a dependent, so attaching it again returns
        // false. The hood gets it for the first time.
        Assert.False(g.door.AttachDependedThumb(g.hoodThumb));
        Assert.True(g.hood.AttachDependedThumb(g.hoodThumb));
    }
}
