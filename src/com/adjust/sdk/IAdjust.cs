/*
 * Declares the Adjust SDK operations that each platform bridge implements, plus enums for the
 * environment and the log level.
 */
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    };

    public enum AdjustLogLevel
    {
        /// <summary>
        /// Verbose starts at 1, so Debug through Suppress take 2 through 7.
        /// </summary>
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress,
    };

    public interface IAdjust
    {
        bool isEnabled();
        string getAdid();
        AdjustAttribution getAttribution();
		void onPause();
		void onResume();
        void sendFirstPackages();
        void setEnabled(bool enabled);
        void setOfflineMode(bool enabled);
        void setDeviceToken(string deviceToken);
        void start(AdjustConfig adjustConfig);
        void trackEvent(AdjustEvent adjustEvent);
        string getIdfa();
		void setReferrer(string referrer);
        void getGoogleAdId(Action<string> onDeviceIdsRead);
    }
}
