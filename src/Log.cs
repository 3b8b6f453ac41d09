/*
 * Forwards analytics calls to the FlurryAndroid plugin: init starts one session, and the logEvent
 * overloads pass event names, timing flags and parameters straight through.
 */
using UnityEngine;
using System.Collections.Generic;

class Log {
    private static bool bInit = false;
    public static void init (){
        // bInit turns repeat calls into no-ops; EndSession does not clear it, so init will not
        // start a second session afterwards.
        if (bInit) return;
        string key = "YOUR_FLURRY_API_KEY";
        FlurryAndroid.onStartSession(key, true, false);
        bInit = true; 
    }
    public static void EndSession(){
        FlurryAndroid.onEndSession();
    }
    public static void logEvent(string eventName){
        FlurryAndroid.logEvent(eventName);
    }
    public static void logEvent(string eventName, bool isTimed){
        FlurryAndroid.logEvent(eventName, isTimed);
    }
    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed){
        FlurryAndroid.logEvent(eventName, parameters, isTimed);
    }
}
