// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in, analytics and payment
// service that is not rebuilt: events are printed, app links answer from the app's own state (it
// was not opened through a link), and the billing call always answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult { }

    public interface IPayResult : IResult { }

    class Result : IAppLinkResult, IPayResult
    {
        public string RawResult { get; set; }
    }

    public static class AppEventName
    {
        public const string AchievementUnlocked = "fb_mobile_achievement_unlocked";
    }

    public static class Constants
    {
        public static bool IsMobile => Application.isMobilePlatform;
    }

    public static class FB
    {
        public static string AppId { get; set; }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) =>
            Debug.Log("FB app event: " + logEvent + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) =>
            callback(new Result { RawResult = "{\"url\":\"\",\"callback_id\":\"1\"}" });

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) =>
                callback(new Result { RawResult = "{\"url\":\"\",\"callback_id\":\"2\"}" });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
                string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                Debug.Log("FB pay request: product=" + product + " action=" + action + " quantity=" + quantity);
                callback(new Result { RawResult = "{\"error\":\"not paid\",\"product\":\"" + product + "\"}" });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    // Stand-in for the SDK example scenes' menu base: draws its status, then the menu, in OnGUI.
    public abstract class MenuBase : MonoBehaviour
    {
        protected string Status { get; set; } = "Ready";

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GUILayout.Label(GetType().Name + ": " + Status);
            GetGui();
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected void HandleResult(IResult result)
        {
            Status = result.RawResult;
            LogView.AddLog(Status);
        }
    }

    // Stand-in for the SDK example scenes' log view: each log line is printed.
    public static class LogView
    {
        public static void AddLog(string log) => Debug.Log("log: " + log);
    }
}
