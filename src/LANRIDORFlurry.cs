/*
 * Wraps the Flurry analytics plugin in a Unity component that survives scene loads. Awake starts a
 * session with the serialized keys and builds a prefix from the bundle identifier, and Start logs
 * an init event using that prefix. The public methods forward plain, keyed and timed events to the
 * plugin and echo each one to the Unity console. Instance returns the component found in the
 * scene, or creates one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Analytics;

public class LANRIDORFlurry : MonoBehaviour
{
    private static LANRIDORFlurry _instance;
    string appname;
    [Header("Flurry Settings")]
    [SerializeField]
    private string _androidGooglePlayApiKey = string.Empty;

    [SerializeField]
    private string _iosFreeApiKey = string.Empty;

    void Awake()
    {
        IAnalytics flurry = Analytics.Flurry.Instance;
        flurry.SetLogLevel(Analytics.LogLevel.All);
        flurry.StartSession(_iosFreeApiKey, _androidGooglePlayApiKey);
        appname = Application.bundleIdentifier;
        string[] words = appname.Split('.');
        // Keeps the third dot-separated segment, so "com.studio.game" gives "game ". An identifier
        // with fewer than three segments makes this index throw.
        appname = words[2] + " ";
        Debug.Log("<color=yellow><b><i>Flurry Prefix: </i></b></color><color=green><b>" + appname + "</b></color>");
        DontDestroyOnLoad(this);
    }

    public static LANRIDORFlurry Instance
    {
        get
        {
            if (_instance == null)
            {
                // A component created below gets empty API keys, because only serialized values
                // from the scene set them.
                _instance = FindObjectOfType<LANRIDORFlurry>();
                if (_instance == null)
                {
                    _instance = new GameObject("LANRIDORFlurry").AddComponent<LANRIDORFlurry>();
                }
            }
            return _instance;
        }
    }

    //LEVEL NAME KEY & VALUE
    public void pSetEventNameKeyVal(string name, string key, string val)
    {
        DebugEvents(name + " " + key + " " + val);
        Flurry.Instance.LogEvent(name, new Dictionary<string, string>() { { key, val } });
    }
    //on off key & value
    public void pSetEventKeyVal(string key, string val)
    {
        DebugEvents(name + " " + val);
        Flurry.Instance.LogEvent(key, new Dictionary<string, string>() { { key, val } });
    }

    public void pSetEventStr(string str)
    {
        DebugEvents(str);
        // The event name doubles as its only parameter's key and value.
        Flurry.Instance.LogEvent(str, new Dictionary<string, string>() { { str, str } });
    }

    //PLAY TIME TRACKER
    public void pBeginTimedEvent(string str)
    {
        DebugEvents("pBeginTimedEvent > " + str);
        // The timed event is closed by calling pEndTimedEvent with the same string.
        Flurry.Instance.BeginLogEvent(str);
    }

    public void pEndTimedEvent(string str)
    {
        DebugEvents("pEndTimedEvent > " + str);
        Flurry.Instance.EndLogEvent(str);
    }


    void Start()
    {
        FlurryAndroid.SetLogEnabled(true);
        // Unity runs Awake before Start, so appname already holds the prefix here.
        pSetEventStr("Init Flurry for " + appname);
    }

    void DebugEvents(string str)
    {
        Debug.Log(str);
    }

    /// <summary>
    /// Calls to this method are removed from builds outside the editor.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void Assert(bool condition, string message, UnityEngine.Object context)
    {
        if (condition == false)
        {
            Debug.LogError(message, context);
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void AssertNotNull(object target, string message, UnityEngine.Object context)
    {
    }

}
