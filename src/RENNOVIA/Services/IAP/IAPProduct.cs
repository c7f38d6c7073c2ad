/*
 * A serializable catalogue entry that holds a name, flags and a list of tiers, each tier being an
 * IAPBaseProduct with its own bundle. One tier is current; it defaults to the first, and
 * UpdateCountryCode can switch it to the tier whose bundle a RemoteSettings value names. Price,
 * description and bundle are read from the current tier, while the product counts as bought when
 * any tier is. Bundle lookups use ordinal string comparison and return the first match.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Text;

namespace RENNOVIA.Services.IAP
{
    [Serializable]
    public class IAPProduct
    {
        #region public variables

        public string productName;

        public IAPProductType _productType;

        /// <summary>
        /// InAppProducts reads this to grant all products when this one is free or bought.
        /// </summary>
        public bool CanUnlockAll;

        public bool Free;

        #endregion

        #region IAPItem list

        /// <summary>
        /// Each constructor starts the list with exactly one tier.
        /// </summary>
        public List<IAPBaseProduct> tires;

        #endregion

        #region private variables

        /// <summary>
        /// Null until currentTire is first read or a country switch selects a tier.
        /// </summary>
        private IAPBaseProduct _currentTire;

        private MageAppCountryCode _countryCode;
        #endregion

        #region constructors

        /// <summary>
        /// Adds a placeholder tier so that currentTire has an entry to return.
        /// </summary>
        public IAPProduct()
        {
            tires = new List<IAPBaseProduct>(1);
            tires.Add(new IAPBaseProduct("dummy"));
        }

        public IAPProduct(string name, IAPProductType productType, IAPBaseProduct baseProduct)
        {
            productName = name;
            _productType = productType;
            tires = new List<IAPBaseProduct>(1);
            tires.Add(new IAPBaseProduct(baseProduct));
        }

        public IAPProduct(string name, IAPProductType productType, string bundle)
        {
            productName = name;
            _productType = productType;
            tires = new List<IAPBaseProduct>(1);
            tires.Add(new IAPBaseProduct(bundle));
        }

        #endregion

        #region public properties

        /// <summary>
        /// Defaults lazily to the first tier; an empty tier list makes the indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IAPBaseProduct currentTire
        {
            get
            {
                if (_currentTire == null && tires != null)
                {
                    _currentTire = tires[0];
                }
                return _currentTire;
            }
        }

        public bool isFree { get { return Free; } }
        public string priceString { get { return currentTire.priceString; } }
        public string description { get { return currentTire.description; } }
        public string bundle { get { return currentTire.bundle; } }
        public IAPProductType productType { get { return _productType; } }

        public bool isBought
        {
            get
            {
                bool ret = false;
                foreach (var tire in tires)
                {
                    ret |= tire.isBoughtOrActive;
                }
                return ret;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Single-tier products are skipped. Otherwise, with store S, product P and country C, it
        /// reads the remote key "S_iap_P_C" and falls back to "S_iap_P". The value must equal a
        /// tier's bundle, and the method returns true only when the current tier actually changes.
        /// </summary>
        public bool UpdateCountryCode(MageAppCountryCode countryCode)
        {
            if (tires.Count == 1) { return false; }

            var store = PrjSettings.instance.activePlatformSettings.appStore;
            string key = store.ToString() + "_iap_" + productName + "_" +
                countryCode.ConvertToString();
            var remoteData = RemoteSettings.GetString(key);
            if (string.IsNullOrEmpty(remoteData))
            {
                key = store.ToString() + "_iap_" + productName;
                remoteData = RemoteSettings.GetString(key);
                if (string.IsNullOrEmpty(remoteData))
                {
                    return false;
                }
            }
            var newTire = tires.Find(obj => 0 == string.CompareOrdinal(remoteData, obj.bundle));
            if (newTire == null) { return false; }
            if (newTire == currentTire) { return false; }

            // The country is stored only when a new tier is chosen.
            _currentTire = newTire; _countryCode = countryCode;

            return true;
        }

        public List<string> GetAllBundles()
        {
            List<string> bundles = new List<string>(tires.Count);
            foreach (var tire in tires) { bundles.Add(tire.bundle); }
            return bundles;
        }

        public bool CopyCurrentDataTo(IAPBaseProduct destination)
        {
            if (destination != null)
            {
                currentTire.CopyDataTo(destination, false, true, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Merges the source into the tier with the same bundle, passing updatedBought false and
        /// setIsBoughtIfDataBought true; a null source, an empty bundle or no match gives false.
        /// </summary>
        public bool CopyDataFrom(IAPBaseProduct sourse)
        {
            if (sourse == null || string.IsNullOrEmpty(sourse.bundle)) { return false; }

            var iap = tires.Find(obj => 0 == string.CompareOrdinal(obj.bundle, sourse.bundle));
            if (iap != null)
            {
                sourse.CopyDataTo(iap, updatedBought: false, setIsBoughtIfDataBought: true);
                return true;
            }
            return false;
        }

        public bool ContainBundle(string bundle)
        {
            int val = tires.FindIndex(obj => {
                return 0 == string.CompareOrdinal(obj.bundle, bundle);
            });
            return val >= 0;
        }

        public IAPBaseProduct GetBaseProduct(string bundle)
        {
            return tires.Find(obj =>
            {
                return 0 == string.CompareOrdinal(obj.bundle, bundle);
            });
        }

        /// <summary>
        /// Marks only the matching tier and never clears the flag; a null or empty bundle, or no
        /// match, gives false.
        /// </summary>
        public bool SetBundleAsBought(string bundle)
        {
            if (!string.IsNullOrEmpty(bundle))
            {
                var val = tires.Find(obj =>
                {
                    return 0 == string.CompareOrdinal(obj.bundle, bundle);
                });
                if (val != null)
                {
                    val.isBoughtOrActive = true;
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
