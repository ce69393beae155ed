/*
 * Tests NativeShare. Share should write a screenshot and, only on the next frame, log a single
 * Android send intent as an [activity] line. That line carries the image type, the subject, the
 * file stream and a text ending in the store link.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShareTests : SceneTest
{
    [Fact]
    public void ShareSendsTheWrittenScreenshotWithTextSubjectAndStoreLink()
    {
        string screenshot = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // Any earlier screenshot is deleted first, so a later existence check proves this share
        // wrote the file.
        File.Delete(screenshot);
        bool existedAtShare = false;
        // This extra handler checks for the file at the moment the intent is logged, so the
        // screenshot must exist before sending and not just afterwards.
        Application.logMessageReceived += (text, stack, type) => existedAtShare |= text.StartsWith("[activity]") && File.Exists(screenshot);
        NativeShare share = new GameObject("Share").AddComponent<NativeShare>();

        share.Share();
        Assert.DoesNotContain(log, l => l.StartsWith("[activity]"));
        Host.Run(1);

        string sent = log.Single(l => l.StartsWith("[activity]"));
        Assert.True(existedAtShare);
        Assert.Contains("chooser \"Share with...\"", sent);
        Assert.Contains("action android.intent.action.SEND, type image/png, subject " + Application.productName, sent);
        Assert.Contains("stream file://" + Application.persistentDataPath + "/screenshot.png", sent);
        Assert.EndsWith("text Download now! Mobile game " + Application.productName + "\n"
            + "https://play.google.com/store/apps/details?id=" + Application.identifier, sent);
    }
}
