// Stand-ins for Unity's UI, events and video modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.Video) and for Unity Analytics (a service: events are answered Ok and go nowhere),
// written from how src/ calls them.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public RenderTexture targetTexture;
        public VideoClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }

    public static class Analytics
    {
        public static void FlushEvents() { }
    }
}
