/*
 * Lets the user type a product and starts the canvas payment flow for it with the action
 * "purchaseitem" and quantity 1, sending the outcome to HandleResult.
 */
namespace Facebook.Unity.Example
{
	using UnityEngine;

	internal class Pay : MenuBase
	{
		private string payProduct = string.Empty;
		protected override void GetGui()
		{
            LabelAndTextField("Product: ", ref this.payProduct);

			if (this.Button("Call Pay"))
			{
				CallFBPay();
			}
			GUILayout.Space(10);
		}
			
		private void CallFBPay()
		{
			FB.Canvas.Pay(
				this.payProduct,
            "purchaseitem", 1, null, null, null, null, null, this.HandleResult);
		}
	}
}
