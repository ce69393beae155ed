/*
 * Tests small scene effects: a police siren that alternates body material and light intensity
 * while a looping sound plays, plus UI helpers for sibling order, click forwarding and a lock
 * icon. It also covers a mirrored camera, per-car paint, a trigger checkpoint and a player card
 * reset. Two probe components record what the code under test sends or sees: the message a
 * checkpoint child sends, and the culling flag while the camera renders. Each test builds its own
 * objects in the fresh scene, steps frames through Host and asserts on component state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Receives the checkpoint's message, as a track would.</summary>
public class TrackProbe : MonoBehaviour
{
    /// <summary>
    /// Counts CheckpointTriggered messages that reach this object. The checkpoint test puts the
    /// checkpoint under this object and expects exactly one.
    /// </summary>
    public int triggered;

    void CheckpointTriggered()
    {
        triggered++;
    }
}

/// <summary>Records the culling state while its camera renders.</summary>
public class CullingProbe : MonoBehaviour
{
    public bool invertedDuringRender;

    /// <summary>
    /// OnPreRender runs while the camera renders, so this captures GL.invertCulling at that moment
    /// and not after the frame has finished.
    /// </summary>
    void OnPreRender()
    {
        invertedDuringRender = GL.invertCulling;
    }
}

public class EffectsTests : SceneTest
{
    /// <summary>
    /// The siren counts as sounding only when the AudioSource exists, is playing, loops and holds
    /// the blinker's siren clip. A stopped source or a swapped clip reads as silent.
    /// </summary>
    static bool Playing(Blinker blinker)
    {
        AudioSource source = blinker.GetComponent<AudioSource>();
        return source && source.isPlaying && source.loop && source.clip == blinker.sirenClip;
    }

    [Fact]
    public void SirenFlashesEveryIntervalWithLoopingSound()
    {
        Blinker blinker = Program.PoliceCar(true);
        Renderer body = blinker.GetComponent<Renderer>();
        Assert.True(Playing(blinker));
        Assert.True(blinker.light.enabled);

        // Each 0.26 s wait crosses one flash step, so the state alternates: the on material with
        // intensity 2, then the off material with intensity 0.
        Host.RunSeconds(0.26f);
        Assert.Same(blinker.blinkOn, body.material);
        Assert.Equal(2f, blinker.light.intensity);
        Host.RunSeconds(0.26f);
        Assert.Same(blinker.blinkOff, body.material);
        Assert.Equal(0f, blinker.light.intensity);
    }

    [Fact]
    public void SirenFollowsSetActiveAndOnOff()
    {
        Blinker blinker = Program.PoliceCar(false);

        // SetActive drives both the component's enabled flag and the sound. OnOff then toggles the
        // sound even while the component is disabled.
        blinker.SetActive(true);
        Assert.True(blinker.enabled);
        Assert.True(Playing(blinker));

        blinker.SetActive(false);
        Assert.False(blinker.enabled);
        Assert.False(Playing(blinker));
        Assert.False(blinker.light.enabled);

        blinker.OnOff();
        Assert.True(Playing(blinker));
        blinker.OnOff();
        Assert.False(Playing(blinker));

        // Switching on and then toggling off must leave the siren silent and dark, even after
        // several flash steps have passed.
        blinker.SetActive(true);
        blinker.OnOff();
        Host.RunSeconds(0.6f);
        Assert.False(Playing(blinker));
        Assert.Equal(0f, blinker.light.intensity);
    }

    [Fact]
    public void BringToTopMakesElementLastSiblingWhenEnabled()
    {
        Transform panel = new GameObject("Panel").transform;
        GameObject popup = new GameObject("Popup");
        popup.transform.SetParent(panel);
        popup.AddComponent<BringToTop>();
        new GameObject("Other").transform.SetParent(panel);

        // Toggling the popup off and on runs its enable step, which should move it after Other to
        // sibling index 1.
        popup.SetActive(false);
        popup.SetActive(true);

        Assert.Equal(1, popup.transform.GetSiblingIndex());
    }

    [Fact]
    public void ButtonEventForwardsEachClickOnceAfterBeingEnabledTwice()
    {
        ButtonEvent buttonEvent = new GameObject("Button").AddComponent<ButtonEvent>();
        int clicks = 0;
        buttonEvent.onClick.AddListener(() => clicks++);
        // Disabling and re-enabling repeats the enable step. The single counted click shows the
        // forwarding handler is not attached twice.
        buttonEvent.enabled = false;
        buttonEvent.enabled = true;

        buttonEvent.GetComponent<Button>().Click();

        Assert.Equal(1, clicks);
    }

    [Fact]
    public void BrushButtonShowsOrHidesItsLock()
    {
        BrushButton brush = new GameObject("Brush").AddComponent<BrushButton>();
        // SetLocked is first called before lockObject is assigned, so it must cope with a null
        // lock. After that, each call sets the lock's active state to the flag.
        brush.SetLocked(true);
        brush.lockObject = new GameObject("Lock");

        brush.SetLocked(false);
        Assert.False(brush.lockObject.activeSelf);
        brush.SetLocked(true);
        Assert.True(brush.lockObject.activeSelf);
    }

    [Fact]
    public void CameraInverterMirrorsProjectionAndInvertsCullingOnlyDuringRender()
    {
        GameObject go = new GameObject("Mirror");
        Camera cam = go.AddComponent<CameraInverter>().GetComponent<Camera>();
        CullingProbe probe = go.AddComponent<CullingProbe>();
        // The projection is read before any frame has run, to compare the mirrored matrix against.
        Matrix4x4 normal = cam.projectionMatrix;

        Host.Run(3);

        // Only the x scale flips sign and y is unchanged. Culling is inverted during the render
        // and back to normal afterwards.
        Assert.Equal(-normal[0, 0], cam.projectionMatrix[0, 0], 4);
        Assert.Equal(normal[1, 1], cam.projectionMatrix[1, 1], 4);
        Assert.True(probe.invertedDuringRender);
        Assert.False(GL.invertCulling);
    }

    [Fact]
    public void CarColorChangerRepaintsOnlyItsOwnBody()
    {
        Material paint = new Material("Paint");
        CarColorChanger[] cars = new CarColorChanger[2];
        for (int i = 0; i < 2; i++)
        {
            // Created inactive so the shared material is assigned before the component starts.
            // Both cars share this one Material object.
            cars[i] = Inactive<CarColorChanger>("Car" + i);
            cars[i].GetComponent<MeshRenderer>().sharedMaterial = paint;
            cars[i].gameObject.SetActive(true);
        }

        cars[0].SetColor(Color.red);

        // Only the first car turns red and the shared material stays white, so SetColor paints a
        // per-renderer copy and not the shared one.
        Assert.Equal(Color.red, cars[0].GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.white, cars[1].GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.white, paint.color);
    }

    [Fact]
    public void CheckpointFiresOnceForAPlayerAndIgnoresOthers()
    {
        TrackProbe track = new GameObject("Track").AddComponent<TrackProbe>();
        Checkpoint checkpoint = new GameObject("Checkpoint").AddComponent<Checkpoint>();
        checkpoint.transform.SetParent(track.transform);
        // Only the checkpoint's collider is a trigger. The ghost has a collider but no Player tag,
        // and the player starts 10 units away, out of reach.
        checkpoint.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        GameObject ghost = new GameObject("Ghost");
        ghost.AddComponent<SphereCollider>();
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<SphereCollider>();
        player.transform.position = new Vector3(10, 0, 0);

        Host.Run(1);
        Assert.False(checkpoint.isTriggered);

        // The player enters, leaves and enters again. The checkpoint deactivates after the first
        // hit, so the track count stays at one.
        player.transform.position = Vector3.zero;
        Host.Run(1);
        player.transform.position = new Vector3(10, 0, 0);
        Host.Run(1);
        player.transform.position = Vector3.zero;
        Host.Run(1);

        Assert.True(checkpoint.isTriggered);
        Assert.False(checkpoint.gameObject.activeSelf);
        Assert.Equal(1, track.triggered);
    }

    [Fact]
    public void PlayerInfoHolderClearResetsTheCard()
    {
        PlayerInfoHolder card = new GameObject("Card").AddComponent<PlayerInfoHolder>();
        card.mainPanel = new GameObject("Main");
        card.placeholderObject = new GameObject("Placeholder");
        card.placeholderObject.SetActive(false);
        card.readyObject = new GameObject("Ready");
        card.NameText = new GameObject("Name").AddComponent<Text>();
        card.NameText.text = "Ann";
        card.wins = new GameObject("Wins").AddComponent<Text>();
        card.wins.text = "12";
        card.winLooseRate = new GameObject("Rate").AddComponent<Text>();
        card.CarIcon = new GameObject("Icon").AddComponent<Image>();
        card.CarIcon.sprite = new Sprite("car");

        // winLooseRate was never set, so the "0.0" it shows afterwards comes from Clear itself and
        // not from a leftover value.
        card.Clear();

        Assert.True(card.placeholderObject.activeSelf);
        Assert.False(card.mainPanel.activeSelf);
        Assert.False(card.readyObject.activeSelf);
        Assert.Equal(string.Empty, card.NameText.text);
        Assert.Equal("0", card.wins.text);
        Assert.Equal("0.0", card.winLooseRate.text);
        Assert.Null(card.CarIcon.sprite);
    }
}
