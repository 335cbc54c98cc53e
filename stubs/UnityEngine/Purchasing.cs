// Stands in for Unity IAP's codeless button (UnityEngine.Purchasing: IAPButton, Product). There is
// no store here and the billing check stays in force: a purchase never completes by itself. A click
// (PurchaseProduct, what the button's onClick calls) prints that the store is not available and
// nothing is paid; onPurchaseComplete is raised only by a test's own onPurchaseComplete.Invoke.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
	public partial class Product
	{
	}

	public partial class IAPButton : MonoBehaviour
	{
		public partial class OnPurchaseCompletedEvent : UnityEvent<Product>
		{
		}

		public string productId;

		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

		public void PurchaseProduct()
		{
			Debug.Log("IAPButton: store not available, " + productId + " not purchased (unpaid)");
		}
	}
}
