// Stand-in for the store's billing plugin behind IAPProxyController. It takes the catalogue's
// bundles when initialised and then reports itself initialised. It answers every purchase
// unpaid, unless a test's own call marked that bundle paid; no start or setting marks any.
using System.Collections.Generic;

namespace Billing
{
    public static class BillingStore
    {
        private static readonly HashSet<string> bundles = new HashSet<string>();
        private static readonly HashSet<string> paidBundles = new HashSet<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>Takes the catalogue's bundles; earlier bundles and paid marks are dropped.</summary>
        public static void Initialize(IEnumerable<string> productBundles)
        {
            bundles.Clear();
            paidBundles.Clear();
            bundles.UnionWith(productBundles);
            IsInitialized = true;
        }

        /// <summary>For tests only: the next purchases of this bundle come back paid.</summary>
        public static void MarkPaid(string bundle)
        {
            paidBundles.Add(bundle);
        }

        /// <summary>True when the purchase of the bundle was paid.</summary>
        public static bool Purchase(string bundle)
        {
            return IsInitialized && bundles.Contains(bundle) && paidBundles.Contains(bundle);
        }
    }
}
