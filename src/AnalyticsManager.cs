using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Analytics;
using Oculus.Platform;
using Oculus.Platform.Models;

/// <summary>
/// Collects how long each experience is played as (name, seconds) pairs and sends them as custom
/// analytics events tagged with the Oculus ID, session number and session start time.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    // Event Data
    private DateTime utcDateTimeAtStart;
    private float sessionStartTime;
    private float currentExperienceStartTime;
    private ExperienceData currentExperience;
    /// <summary>
    /// Cleared after every event that actually gets sent, so each entry is reported once.
    /// </summary>
    private List<KeyValuePair<string, float>> playList = new List<KeyValuePair<string, float>>();

    // Control Variables
    private float timeSinceAppStart;
    /// <summary>
    /// Once this many entries build up, a "Data Size Reached" event sends them early.
    /// </summary>
    private int maxPlayListSize = 15;
    private bool wasUserPresent;
    private bool wasPaused;

    // Oculus ID
    private bool IdReceived;
    private string oculusUserID = string.Empty;

    // Peristent Data
    private int sessionNumber;

    private void Start()
    {
        // Get Oculus ID
        Core.Initialize();
        Users.GetLoggedInUser().OnComplete(GetLoggedInUserCallback);
        Request.RunCallbacks();

        // Get Session Number
        sessionNumber = PlayerPrefs.GetInt("Session", 0);
    }

    private void Update()
    {
        // All durations come from this clock, which only advances in Update, so time spent paused
        // is not counted.
        timeSinceAppStart += Time.deltaTime;

        // Acts only on transitions, so a new session starts once per put-on, not every frame.
        if (OVRPlugin.userPresent && !wasUserPresent)
        {
            HandleHeadsetChange(true);
        }
        if (!OVRPlugin.userPresent && wasUserPresent)
        {
            HandleHeadsetChange(false);
        }
    }

    private void OnDestroy()
    {
        Analytics.FlushEvents();
    }

    private void OnEnable()
    {
        ExperienceLauncher.Instance.OnExperienceLaunched += HandleExperienceChange;
    }

    private void OnDisable()
    {
        ExperienceLauncher.Instance.OnExperienceLaunched -= HandleExperienceChange;
    }

    private void GetLoggedInUserCallback(Message<User> message)
    {
        if (!message.IsError)
        {
            oculusUserID = message.Data.OculusID;
            VirtualMadisonUtilities.DebugLog("Oculus ID found: " + oculusUserID);
            IdReceived = true;
        }
    }

    // Detect foregrounding/backgrounding of app
    private void OnApplicationPause(bool paused)
    {
        // Resuming with the headset already on starts a session here, because HandleHeadsetChange
        // skips it while paused.
        if (!paused && wasUserPresent)
        {
            BeginSession();
        }
            
        wasPaused = paused;
    }

    // Collects experience play data
    private void HandleExperienceChange(ExperienceData experienceData)
    {
        if (experienceData != null)
        {
            if (currentExperience == null)
            {
                // Send Mag Close Event if next exp is the scene
                if (experienceData.experienceType != ExperienceData.ExperienceType.Panel)
                {
                    SendData("Biz Magazine Closed");
                }

                // First of Two methods to set experience, only called from main mode
                currentExperience = experienceData;
                // Timing starts at the moment of launch.
                currentExperienceStartTime = timeSinceAppStart;
            }
            else if(experienceData == currentExperience)
            {
                //ignore, redundant
            }
            else
            {
                // Add data of current experience before changing to next
                playList.Add(new KeyValuePair<string, float>(currentExperience.name, timeSinceAppStart - currentExperienceStartTime));

                // Previous Method 2 places where experience is set to null, check if data should be sent
                if (currentExperience.experienceType == ExperienceData.ExperienceType.Panel)
                {
                    SendData("Biz Magazine Closed");
                }
                if (playList.Count >= maxPlayListSize)
                {
                    SendData("Data Size Reached");
                }

                // Second Method of two
                currentExperience = experienceData;
                currentExperienceStartTime = timeSinceAppStart;
            }
            
        }
        else
        {
            //if no current experience, ignore signal to set null
            if (currentExperience == null)
            {
                // A null signal with nothing playing records nothing.
                return;
            }

            // Update list of experiences played
            playList.Add(new KeyValuePair<string, float>(currentExperience.name, timeSinceAppStart - currentExperienceStartTime));

            // Send data after list has been completed
            if (currentExperience.experienceType != ExperienceData.ExperienceType.Panel)
            {
                SendData("Exited Experience");
            }
            if (playList.Count >= maxPlayListSize)
            {
                SendData("Data Size Reached");
            }

            currentExperience = null;
            // Resetting keeps the gap before the next launch from counting toward that experience.
            currentExperienceStartTime = timeSinceAppStart;
        }
    }

    // Detect taking headset on/off
    private void HandleHeadsetChange(bool mounted)
    {
        if (mounted && !wasPaused)
        {
            BeginSession();
        }

        wasUserPresent = mounted;
    }

    private void BeginSession()
    {
        // Sends Event Segmented by Session Number, only will send if PlayList contains any data
        SendData("Clear Old Session");

        IncrementSessionNumber();

        sessionStartTime = timeSinceAppStart;
        // An experience that runs across the session boundary only counts its time from this
        // point.
        currentExperienceStartTime = timeSinceAppStart; // Need to reset in case an experience is still playing
        utcDateTimeAtStart = DateTime.UtcNow;

        // Record Event Start
        SendData("New Session", true);
    }

    private void IncrementSessionNumber()
    {
        sessionNumber = sessionNumber + 1;
        PlayerPrefs.SetInt("Session", sessionNumber);
    }

    public void SendData(string eventName)
    {
        SendData(eventName, false);
    }

    public void SendData(string eventName, bool isNewSession)
    {
        // Format data from experience play times
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Oculus ID", oculusUserID);
        data.Add("Sess Num", sessionNumber);
        data.Add("Sess Start", utcDateTimeAtStart.ToString());

        string experiencePlayTimes = string.Empty;
        for (int i = 0; i < playList.Count; i++)
        {
            if (i != 0)
            {
                experiencePlayTimes = experiencePlayTimes + ",";
            }
            // Builds "Name:36,Other:12", with seconds rounded to whole numbers.
            experiencePlayTimes = experiencePlayTimes + playList[i].Key + ":" + (int)Math.Round(playList[i].Value);
        }

        if (!string.IsNullOrEmpty(experiencePlayTimes))
        {
            data.Add("PlayTimes", experiencePlayTimes);
        }

        // Only send if there data has changed or a new session event 
        if (!isNewSession && string.IsNullOrEmpty(experiencePlayTimes))
        {
            VirtualMadisonUtilities.DebugLog("Not a new session and no new play times. Session: " + sessionNumber);
            return;
        }

        // Wait for Oculus ID to be received, otherwise there will be a missing data point
        if (string.IsNullOrEmpty(oculusUserID))
        {
            VirtualMadisonUtilities.DebugLog("Sending event once Oculus ID is acquired");
            StartCoroutine(AwaitIDAndSend(eventName, data));
        }
        // Normal send to analytics
        else
        {
            SubmitAnalyticsEvent(eventName, data);
        }

        // Clear play list
        playList.Clear();
    }

    private void SubmitAnalyticsEvent(string eventName, Dictionary<string, object> data)
    {
        AnalyticsResult analyticsResult = AnalyticsEvent.Custom(eventName, data);

        // Write to log
        string message = analyticsResult.ToString() + "\n" + eventName + "\n";
        foreach (var pair in data)
        {
            message += (pair.Key + ": " + pair.Value + "\n");
        }
        VirtualMadisonUtilities.DebugLog(message);
    }

    private IEnumerator<WaitForSeconds> AwaitIDAndSend(string eventName, Dictionary<string, object> data)
    {
        // Add time out, in case Oculus Id is not retrieved before exiting
        float timeout = 30f;
        float coroutineStartTime = timeSinceAppStart;

        // Polls every 0.1 s. The 30 s timeout is measured on timeSinceAppStart, so it does not run
        // down while paused.
        while (!IdReceived)
        {
            if(timeSinceAppStart - coroutineStartTime >= timeout)
            {
                VirtualMadisonUtilities.DebugLog("Oculus ID wait timed out, sending data anyway");
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        VirtualMadisonUtilities.DebugLog("Setting Oculus ID to: " + oculusUserID);
        // After a timeout this can still be empty.
        data["Oculus ID"] = oculusUserID;
        SubmitAnalyticsEvent(eventName, data);
        yield return null;
    }
}
