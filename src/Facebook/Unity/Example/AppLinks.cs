/*
 * Offers a button that requests the app link the app was opened with and, on mobile only, one that
 * fetches deferred app link data, passing both results to the inherited HandleResult.
 */
namespace Facebook.Unity.Example
{
	using UnityEngine;

	internal class AppLinks : MenuBase
	{
		protected override void GetGui()
		{
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
