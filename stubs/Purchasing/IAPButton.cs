// Stand-in for Unity IAP's codeless button (UnityEngine.Purchasing): a purchase asked for by a click is answered unpaid (PaymentDeclined); only a test's own call completes one.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        Unknown,
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    /// <summary>
    /// Asks the store for <see cref="productId"/> when its object is clicked: through the Button on
    /// the same object (hooked in Start, as the real button does), or, on an object without a
    /// Button, as a pointer-click handler. The stand-in store has no payment, so every such
    /// request fails with PaymentDeclined, answered on the next frame like the real store's
    /// later callback, and grants nothing. A disabled or inactive IAPButton ignores clicks.
    /// </summary>
    public class IAPButton : MonoBehaviour, IPointerClickHandler
    {
        [System.Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [System.Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        /// <summary>Product ids of every purchase asked for by a click, oldest first.</summary>
        public static readonly List<string> RequestedPurchases = new List<string>();

        /// <summary>Product ids of every purchase answered as failed, oldest first.</summary>
        public static readonly List<string> FailedPurchases = new List<string>();

        /// <summary>Product ids of every purchase completed by CompletePurchaseForTest, oldest first.</summary>
        public static readonly List<string> CompletedPurchases = new List<string>();

        public string productId;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private Button _button;

        /// <summary>Clears the three records (for tests).</summary>
        public static void ClearRecords()
        {
            RequestedPurchases.Clear();
            FailedPurchases.Clear();
            CompletedPurchases.Clear();
        }

        /// <summary>
        /// TESTS ONLY: completes a purchase of the button's product as if the store had been paid,
        /// invoking onPurchaseComplete at once. The host and the game never call this; no setting
        /// or environment variable turns it on.
        /// </summary>
        public static void CompletePurchaseForTest(IAPButton button)
        {
            var product = new Product(new ProductDefinition(button.productId));
            CompletedPurchases.Add(button.productId);
            button.onPurchaseComplete.Invoke(product);
        }

        private void Start()
        {
            _button = GetComponent<Button>();
            if (_button != null)
            {
                _button.onClick.AddListener(Purchase);
            }
        }

        private void OnDestroy()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(Purchase);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // With a Button on the object the click arrives through its onClick instead.
            if (_button == null && GetComponent<Button>() == null)
            {
                Purchase();
            }
        }

        /// <summary>Asks the store for the product; the answer (a refusal) comes on the next frame.</summary>
        public void Purchase()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            RequestedPurchases.Add(productId);
            StartCoroutine(AnswerUnpaid(new Product(new ProductDefinition(productId))));
        }

        private IEnumerator AnswerUnpaid(Product product)
        {
            yield return null;
            FailedPurchases.Add(product.definition.id);
            onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
