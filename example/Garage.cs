/*
 * Builds the garage scene in code and gives the example two ways to drive it. Build makes a
 * camera, an inactive holder with the thumb button template, the canvas that copies it, a car with
 * door, hood and boot parts, and a player. Each part gets a child thumb with a small sphere
 * collider that points back at the part. Build has to run first, because ButtonOf and WalkTo read
 * the fields it fills. ButtonOf finds a shown button by sprite name, and WalkTo moves the player
 * and lets one frame run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage scene as the editor's scene would hold it: a car whose door, hood and boot open
/// through on-screen buttons, a camera, the interactive canvas with its button prefab, and the
/// player. The hood's button shows only while the door is open.
/// </summary>
public class Garage
{
    /// <summary>
    /// Thumb puts each thumb's GameObject on this layer.
    /// </summary>
    const int INTERACTIVE_LAYER = 8;

    public Camera camera;
    public InteractiveCanvas canvas;
    public PlayerBehaviour player;
    public InteractiveCarPart door, hood;
    public InteractiveTransform boot;
    public CarPartThumb doorThumb, hoodThumb;
    public InteractiveButtonThumb bootThumb;

    /// <summary>
    /// Unity does not wake components on an inactive object until it is activated. So the car and
    /// the player are each kept inactive while their fields are set, and their components start up
    /// with the configured values.
    /// </summary>
    public static Garage Build()
    {
        Garage g = new Garage();
        g.camera = new GameObject("Main Camera").AddComponent<Camera>();
        g.camera.transform.position = new Vector3(0, 1.5f, -6);

        // The button prefab, kept under an inactive holder as an asset would be.
        GameObject prefabs = new GameObject("Prefabs");
        // With the holder inactive, the template's components never wake, and the canvas gets a
        // plain object to copy through defaultPrefab.
        prefabs.SetActive(false);
        GameObject button = new GameObject("ThumbButton", typeof(RectTransform));
        button.transform.SetParent(prefabs.transform);
        // ButtonOf later reads image.sprite, so this field must point at the Image on the same
        // object.
        button.AddComponent<InteractiveThumbButton>().image = button.AddComponent<Image>();
        button.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);

        g.canvas = new GameObject("InteractiveCanvas", typeof(RectTransform)).AddComponent<InteractiveCanvas>();
        g.canvas.defaultPrefab = button;
        // The canvas's own transform is the container, so shown buttons become its children;
        // ButtonOf and Program.PrintButtons both walk this container.
        g.canvas.container = g.canvas.transform;

        GameObject car = new GameObject("Car");
        // The car is activated only after every part and thumb below is configured.
        car.SetActive(false);
        g.door = Part<InteractiveCarPart>(car, "Door", new Vector3(1, 1, 0));
        g.door.rotateOnInteract = true;
        g.door.targetLocalRotation = new Vector3(0, 70, 0);
        // The door alone gets open and close clips.
        InteractiveSound sound = g.door.gameObject.AddComponent<InteractiveSound>();
        sound.open = new AudioClip("door_open");
        sound.close = new AudioClip("door_close");
        g.hood = Part<InteractiveCarPart>(car, "Hood", new Vector3(0, 1, 2));
        g.hood.rotateOnInteract = true;
        g.hood.targetLocalRotation = new Vector3(-60, 0, 0);
        g.boot = Part<InteractiveTransform>(car, "Boot", new Vector3(0, 1, -2));
        g.boot.moveOnInteract = true;
        g.boot.targetLocalPosition = new Vector3(0, 1.5f, -2.2f);
        g.doorThumb = Thumb<CarPartThumb>(g.door);
        g.doorThumb.buttonSprite = new Sprite("door");
        g.doorThumb.buttonSpriteOpened = new Sprite("door_opened");
        g.hoodThumb = Thumb<CarPartThumb>(g.hood);
        g.hoodThumb.buttonSprite = new Sprite("hood");
        // The hood's thumb is tied to the door's state, not to its own part.
        g.hoodThumb.dependedObject = g.door;
        g.hoodThumb.visibleOnOpenDepended = true;
        g.bootThumb = Thumb<InteractiveButtonThumb>(g.boot);
        g.bootThumb.buttonSprite = new Sprite("boot");
        car.SetActive(true);

        GameObject walker = new GameObject("Player");
        // Inactive until the radius is set, so the behaviour starts with radius 3.
        walker.SetActive(false);
        // z = -20 is also the spot GarageScene walks back to when it leaves the car.
        walker.transform.position = new Vector3(0, 1, -20);
        g.player = walker.AddComponent<PlayerBehaviour>();
        g.player.radius = 3f;
        walker.SetActive(true);
        return g;
    }

    /// <summary>
    /// Makes a named child of the car at a local position and adds T. Time is set to 0.5 on every
    /// part, and GarageScene waits 0.6 s after each click, which is longer.
    /// </summary>
    static T Part<T>(GameObject car, string name, Vector3 position) where T : InteractiveObject
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(car.transform);
        part.transform.localPosition = position;
        T interactive = part.AddComponent<T>();
        interactive.time = 0.5f;
        return interactive;
    }

    /// <summary>
    /// The thumb is named after its part plus "Thumb". Passing false to SetParent keeps local
    /// values, so the thumb sits at the part's origin.
    /// </summary>
    static T Thumb<T>(InteractiveObject part) where T : InteractiveThumb
    {
        GameObject go = new GameObject(part.name + "Thumb");
        go.transform.SetParent(part.transform, false);
        go.layer = INTERACTIVE_LAYER;
        go.AddComponent<SphereCollider>().radius = 0.3f;
        T thumb = go.AddComponent<T>();
        thumb.attachedObject = part;
        return thumb;
    }

    /// <summary>The shown button whose image has the named sprite, or null.</summary>
    public Button ButtonOf(string sprite)
    {
        // Inactive buttons are included. The match is by prefix: "door" finds both "door" and
        // "door_opened", so the door's button is found open or closed. When several match, the
        // first in hierarchy order wins.
        InteractiveThumbButton shown = canvas.container.GetComponentsInChildren<InteractiveThumbButton>(true)
            .FirstOrDefault(b => b.image.sprite != null && b.image.sprite.name.StartsWith(sprite));
        // Unity's bool test on Object is false for a missing result, which gives null here.
        return shown ? shown.button : null;
    }

    public void WalkTo(Vector3 position)
    {
        // The move is set directly and then one frame runs, so scripts see the new position before
        // the caller reads anything.
        player.transform.position = position;
        Host.Run(1);
    }
}
