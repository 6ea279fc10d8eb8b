/*
 * Shares the displayed word-of-the-day illustration through a native share function and grants a
 * daily hint when sharing succeeds. The image is written as a JPG under persistentDataPath and its
 * path is passed on; in the editor the hint is granted at once.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class NativeShare : MonoBehaviour {
	public struct SocialSharingStruct {
		public string text;
		public string url;
		public string image;
		public string subject;
	}

	[DllImport ("__Internal")]
	private static extern void showSocialSharing (ref SocialSharingStruct conf);

	public void ShareImageOfTheDay () {
		Texture2D tex = WordOfTheDayManager.GetDisplayedIllustration ();

		if (tex) {
			string path = Application.persistentDataPath + "/" + tex.name + ".jpg";
			File.WriteAllBytes (path, tex.EncodeToJPG ());

			CallSocialShareAdvanced ("share text", "subject", string.Empty, path);
		}
	}

	public static void CallSocialShareAdvanced(string defaultTxt, string subject, string url, string img){
		if (Application.isEditor) {
			Debug.Log("Share!");
			WordOfTheDayManager.AddDailyHint ();
			return;
		}
		SocialSharingStruct conf =  new SocialSharingStruct();
		conf.text = defaultTxt;
		conf.url = url;
		conf.image = img;
		conf.subject = subject;
		showSocialSharing (ref conf);
	}

	public void OnShare(string status) {
		bool shared;
		// Only a status that parses as true grants the hint; bool.TryParse ignores case, so "True"
		// and "true" both count.
		if (bool.TryParse (status, out shared) && shared) {
			WordOfTheDayManager.AddDailyHint ();
		}
	}
}
