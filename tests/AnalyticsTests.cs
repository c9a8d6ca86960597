/*
 * Checks the analytics events the experience reports by capturing every debug message and reading
 * back those that record a submission. Session starts, play times, the panel's open time, batching
 * and the wait for a headset ID are each driven through the shared world and then found in the
 * sent text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests : WorldTest, IDisposable
{
    readonly List<string> logged = new List<string>();

    /// <summary>
    /// The base constructor built the world before this listener and the ID existed, so the world
    /// is set up again to run its start with both in place.
    /// </summary>
    public AnalyticsTests()
    {
        VirtualMadisonUtilities.RaiseDebugEvent += Log;
        Environment.SetEnvironmentVariable("OCULUS_ID", "visitor");
        World.Setup();
    }

    /// <summary>
    /// Removes the listener and the ID so that later tests start without them.
    /// </summary>
    public void Dispose()
    {
        VirtualMadisonUtilities.RaiseDebugEvent -= Log;
        Environment.SetEnvironmentVariable("OCULUS_ID", null);
    }

    void Log(object sender, VirtualMadisonUtilities.DebugEventArgs e)
    {
        logged.Add(e.Message);
    }

    /// <summary>
    /// The events submitted under that name, each as its data lines.
    /// </summary>
    List<string[]> Sent(string eventName)
    {
        // Keeps only messages whose first line is Ok and whose second is the event name, each
        // returned split into its lines.
        return logged.Select(m => m.Split('\n')).Where(lines => lines[0] == "Ok" && lines[1] == eventName).ToList();
    }

    static void Back()
    {
        World.Click(OVRInput.Button.Back);
        World.Wait(5f);
    }

    [Fact]
    public void SessionsBeginWhenTheHeadsetGoesOnAndOnResume()
    {
        Assert.Contains("Sess Num: 1", Sent("New Session").Single());

        // Each presence change needs a frame to be noticed; taking the headset off and on again
        // starts session 2.
        OVRPlugin.userPresent = false;
        EngineLoop.Frame(World.FrameTime);
        OVRPlugin.userPresent = true;
        EngineLoop.Frame(World.FrameTime);
        Assert.Equal(2, PlayerPrefs.GetInt("Session"));

        EngineLoop.Pause(true);
        EngineLoop.Pause(false);
        Assert.Equal(3, PlayerPrefs.GetInt("Session"));
        Assert.Contains("Sess Num: 3", Sent("New Session").Last());
    }

    [Fact]
    public void PlayTimeIsReportedOnExitWithoutTheTimePaused()
    {
        Launch(World.Photo);
        Back();
        Assert.Contains("PlayTimes: Kitchen:9", Sent("Exited Experience").Single());

        Launch(World.Photo);
        EngineLoop.Pause(true);
        // This run spends 60 s paused yet reports less than the first, so paused time is left out.
        World.Wait(60f);
        EngineLoop.Pause(false);
        Back();
        Assert.Contains("PlayTimes: Kitchen:4", Sent("Exited Experience").Last());
    }

    [Fact]
    public void LeavingThePanelReportsItsTime()
    {
        World.Pointed(World.Panel.name).OnSelected.Invoke();
        World.Wait(3f);
        World.Pointed(World.Photo.name).OnSelected.Invoke();

        Assert.Contains("PlayTimes: Biz Magazine:3", Sent("Biz Magazine Closed").Single());
    }

    [Fact]
    public void FifteenEntriesAreSentAtOnce()
    {
        Launch(World.Suite);
        for (int i = 0; i < 7; i++)
        {
            Launch(World.Photo);
            Back();
        }
        // One scene launch and seven photo round trips still leave the batch short; the next
        // launch fills it to fifteen entries, sent together.
        Assert.Empty(Sent("Data Size Reached"));
        Launch(World.Photo);

        string playTimes = Sent("Data Size Reached").Single().Single(l => l.StartsWith("PlayTimes: "));
        Assert.Equal(15, playTimes.Split(',').Length);
    }

    [Fact]
    public void WithoutAnOculusIdTheEventWaitsThenGoesOutAfterThirtySeconds()
    {
        Environment.SetEnvironmentVariable("OCULUS_ID", null);
        World.Setup();
        // Drops the session event from the constructor's setup, so only this setup's event counts.
        logged.Clear();
        World.Wait(29f);
        Assert.Empty(Sent("New Session"));

        World.Wait(2f);
        Assert.Contains("Oculus ID: ", Sent("New Session").Single());
    }
}
