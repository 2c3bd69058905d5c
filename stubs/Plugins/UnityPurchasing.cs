// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no store here. It answers unpaid:
// every purchase fails. Only a test's own call sets TestPays to make a configured product pay.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class Product
    {
    }

    public class PurchaseEventArgs
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ProductIds = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // Unity IAP keeps the product type; this stub drops it.
            ProductIds.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static bool TestPays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { Listener = listener, ProductIds = builder.ProductIds };
            // Answered at once inside Initialize and never with OnInitializeFailed; Unity IAP
            // answers once the store replies.
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener Listener;
            public List<string> ProductIds;

            public void InitiatePurchase(string productId)
            {
                if (TestPays && ProductIds.Contains(productId))
                {
                    Console.WriteLine("[Store] " + productId + " paid");
                    // The result is ignored here; in Unity IAP, Pending keeps the purchase open
                    // until it is confirmed.
                    Listener.ProcessPurchase(new PurchaseEventArgs());
                }
                else
                {
                    Console.WriteLine("[Store] " + productId + " not paid");
                    Listener.OnPurchaseFailed(new Product(), PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
