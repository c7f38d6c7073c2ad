using System;

namespace RENNOVIA.Services.IAP
{
    public enum IAPProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// One price tier of a product: its store bundle, price, description and purchase state.
    /// </summary>
    [Serializable]
    public class IAPBaseProduct
    {
        public string bundle;

        public string priceString = string.Empty;

        public string description = string.Empty;

        public bool isBoughtOrActive;

        public IAPBaseProduct(string bundle)
        {
            this.bundle = bundle;
        }

        public IAPBaseProduct(IAPBaseProduct source)
        {
            bundle = source.bundle;
            source.CopyDataTo(this, true);
        }

        /// <summary>
        /// Copies price and description (when updatedInfo) and the purchase state to dest; the
        /// bundle stays. updatedBought copies the bought flag as it is; setIsBoughtIfDataBought
        /// only sets it when this one is bought, and never clears it.
        /// </summary>
        public void CopyDataTo(IAPBaseProduct dest, bool updatedBought, bool updatedInfo = true, bool setIsBoughtIfDataBought = false)
        {
            if (updatedInfo)
            {
                dest.priceString = priceString;
                dest.description = description;
            }
            if (updatedBought)
            {
                dest.isBoughtOrActive = isBoughtOrActive;
            }
            else if (setIsBoughtIfDataBought && isBoughtOrActive)
            {
                dest.isBoughtOrActive = true;
            }
        }

        public override string ToString()
        {
            return "IAPBaseProduct: " + bundle + ", " + priceString + ", bought: " + isBoughtOrActive;
        }
    }
}
