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
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IPayResult : IResult { }

    class Result : IAppLinkResult, IPayResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public string Url => "";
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

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Debug.Log("FB app event: " + logEvent + (valueToSum == null ? "" : " " + valueToSum)
                + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) =>
            callback(new Result { RawResult = "{\"url\":\"\",\"callback_id\":\"1\"}" });

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) =>
                callback(new Result { RawResult = "{\"url\":\"\",\"callback_id\":\"2\"}" });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("FB pay request: product=" + product + " action=" + action + " quantity=" + quantity);
                callback?.Invoke(new Result { Error = "not paid", RawResult = "{\"error\":\"not paid\",\"product\":\"" + product + "\"}" });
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
            Status = result == null ? "Null Response" : result.RawResult;
            LogView.AddLog(Status);
        }
    }

    public static class LogView
    {
        public static void AddLog(string log) => Debug.Log("log: " + log);
    }
}
