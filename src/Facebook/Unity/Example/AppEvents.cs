/*
 * Shows a button that logs an achievement-unlocked app event with a description parameter through
 * the Facebook SDK, then updates the status text and adds a log line that points to the app's
 * analytics page.
 */
namespace Facebook.Unity.Example
{
	using System.Collections.Generic;
	using UnityEngine;

	internal class AppEvents : MenuBase
	{
		protected override void GetGui()
		{
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                var logParameters = new Dictionary<string, object>();
                logParameters.Add("fb_description", "Clicked 'Log AppEvent' button");
                FB.LogAppEvent(AppEventName.AchievementUnlocked, null, logParameters);
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
	}
}
