// Stand-in for Audiokinetic's Wwise Unity integration: the sound engine's calls the scripts make, with a host side to read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AkCallbackType : uint
{
    AK_EndOfEvent = 0x0001,
    AK_EndOfDynamicSequenceItem = 0x0002,
    AK_Marker = 0x0004,
    AK_Duration = 0x0008
}

public enum AkActionOnEventType
{
    AkActionOnEventType_Stop = 0,
    AkActionOnEventType_Pause = 1,
    AkActionOnEventType_Resume = 2,
    AkActionOnEventType_Break = 3,
    AkActionOnEventType_ReleaseEnvelope = 4
}

public class AkCallbackInfo { }

public class AkEventCallbackInfo : AkCallbackInfo
{
    public uint playingID;
    public string eventName;
    public GameObject gameObj;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

public static class AkSoundEngine
{
    /// <summary>Host side: one event instance posted on a game object.</summary>
    public sealed class Instance
    {
        public uint PlayingId;
        public string EventName;
        public GameObject GameObject;
        public int Frame;
        internal uint Flags;
        internal AkCallbackManager.EventCallback Callback;
        internal object Cookie;
    }

    private static uint _nextId;
    private static readonly List<(Instance instance, int frame)> PendingEnds = new List<(Instance, int)>();
    private static readonly Dictionary<(GameObject, string), string> Switches = new Dictionary<(GameObject, string), string>();

    /// <summary>Host side: every event posted, in order.</summary>
    public static readonly List<Instance> Posted = new List<Instance>();

    /// <summary>Host side: the instances still playing.</summary>
    public static readonly List<Instance> Playing = new List<Instance>();

    static AkSoundEngine()
    {
        Host.FrameEnded += DeliverCallbacks;
        Host.ResetHooks += Clear;
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
        => PostEvent(in_pszEventName, in_gameObjectID, 0, null, null);

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        if (string.IsNullOrEmpty(in_pszEventName)) return 0;
        var instance = new Instance
        {
            PlayingId = ++_nextId, EventName = in_pszEventName, GameObject = in_gameObjectID, Frame = Time.frameCount,
            Flags = in_uFlags, Callback = in_pfnCallback, Cookie = in_pCookie
        };
        Posted.Add(instance);
        Playing.Add(instance);
        return instance.PlayingId;
    }

    public static int SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
    {
        Switches[(in_gameObjectID, in_pszSwitchGroup)] = in_pszSwitchState;
        return 1;
    }

    /// <summary>Host side: the switch state an object holds in a group, null if never set.</summary>
    public static string GetSwitch(string switchGroup, GameObject gameObject)
        => Switches.TryGetValue((gameObject, switchGroup), out var state) ? state : null;

    public static int ExecuteActionOnEvent(string in_pszEventName, AkActionOnEventType in_ActionType)
    {
        if (in_ActionType == AkActionOnEventType.AkActionOnEventType_Stop)
            foreach (var instance in Playing.Where(i => i.EventName == in_pszEventName).ToArray())
                End(instance);
        return 1;
    }

    /// <summary>Host side: the sound of every playing instance of this event comes to its end.</summary>
    public static void EndEvent(string eventName)
    {
        foreach (var instance in Playing.Where(i => i.EventName == eventName).ToArray()) End(instance);
    }

    /// <summary>Host side: names of the events posted, in order.</summary>
    public static IEnumerable<string> PostedNames => Posted.Select(i => i.EventName);

    private static void End(Instance instance)
    {
        Playing.Remove(instance);
        PendingEnds.Add((instance, Time.frameCount));
    }

    /// <summary>An ended instance calls back on a later frame than the one it ended in.</summary>
    private static void DeliverCallbacks()
    {
        foreach (var (instance, frame) in PendingEnds.ToArray())
        {
            if (frame >= Time.frameCount) continue;
            PendingEnds.Remove((instance, frame));
            if (instance.Callback != null && (instance.Flags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
                instance.Callback(instance.Cookie, AkCallbackType.AK_EndOfEvent,
                    new AkEventCallbackInfo { playingID = instance.PlayingId, eventName = instance.EventName, gameObj = instance.GameObject });
        }
    }

    private static void Clear()
    {
        Posted.Clear();
        Playing.Clear();
        PendingEnds.Clear();
        Switches.Clear();
    }
}

namespace AK.Wwise
{
    /// <summary>An event picked in the inspector, posted by name.</summary>
    [System.Serializable]
    public class Event
    {
        public string Name = "";

        public uint Post(GameObject gameObject) => AkSoundEngine.PostEvent(Name, gameObject);
    }
}
