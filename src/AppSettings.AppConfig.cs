/*
 * Holds the application's identity settings inside the AppSettings asset: product names, bundle
 * versions, bundle identifiers, app ids and Android keys. Most of these are stored in dictionaries
 * keyed by MageAppType, and nearly every public property reads or writes only the entry for
 * _activeAppType, so that one value selects the whole identity set. Bundle identifiers are built
 * from a prefix and a short id. appId, appUrlScheme and the full and lite version ids are all
 * derived from bundleIdentifier or GetBundleIdentifier. Some accessors create a missing dictionary
 * on first use, while others index the serialized dictionary directly and need it to already hold
 * the requested key. From outside the class, values can only be changed through the productName
 * setter, UpdateBuildVersion and UpdateAppTag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Fields
    /// <summary>
    /// The single AppInformation block for the asset. Other parts of AppSettings reach the active
    /// type through it; for example, pns indexes _pnsList with appInfo.activeAppType.
    /// </summary>
    [InspectorHeader("Параметры Application")]
    [InspectorMargin(16)]
    [ShowInInspector]
    [InspectorCategory("App Info")]
    [InspectorOrder(1)]
    public AppInformation appInfo;
    #endregion

    #region SubClasses

    [Serializable]
    public class AppInformation
    {
        #region Fields
        /// <summary>
        /// Product name for each app type. It stays null until productName is first read or
        /// written.
        /// </summary>
        [InspectorHidePrimary][InspectorOrder(1.1)][SerializeField]
        private Dictionary<MageAppType, string> _productNames;

        /// <summary>
        /// Selects the entry that every per-type dictionary below reads and writes. It defaults to
        /// paid, and its setter is private, so it changes only through serialized data or the
        /// inspector.
        /// </summary>
        [InspectorHidePrimary][InspectorOrder(1.2)][SerializeField]
        private MageAppType _activeAppType = MageAppType.paid;


        /// <summary>
        /// Version strings for each app type, in the four-part form the bundleVersion setter
        /// writes.
        /// </summary>
        [InspectorHidePrimary]
        [InspectorOrder(1.3)]
        [SerializeField]
        private Dictionary<MageAppType, string> _bundleVersions;

        [InspectorHidePrimary][InspectorOrder(2.1)][SerializeField]
        private bool _prerenderedIcon = true;

        /// <summary>
        /// Short bundle ids for each app type. When this is null, several accessors replace it with
        /// the placeholder set from __InitShortBundlesId; shortBundleId and bundleIdentifier do
        /// not, and need it to be filled already.
        /// </summary>
        [InspectorHidePrimary][InspectorOrder(2.3)][SerializeField]
        private Dictionary<MageAppType, string> _shortBundleIds;

        /// <summary>
        /// Bundle id prefix for each app type. Every reader indexes it directly, so it must hold an
        /// entry for every type that is asked for, or the lookup throws.
        /// </summary>
        [InspectorHidePrimary][InspectorOrder(2.35)][SerializeField]
        private Dictionary<MageAppType, string> _prefixBundleId;

        [InspectorHidePrimary][InspectorOrder(2.42)][SerializeField]
        private string _appTag;

        [InspectorHidePrimary][InspectorOrder(3.1)][SerializeField]
        private Dictionary<MageAppType, string> _appIds;

        /// <summary>
        /// Cache for activeAppTypeStr. It is filled on the first read and not cleared afterwards.
        /// </summary>
        private string _activeAppTypeStr;

        [InspectorHidePrimary][InspectorOrder(3.15)][SerializeField]
        private bool _usingLiteFullModel = true;

        [InspectorHidePrimary][InspectorOrder(3.17)][SerializeField]
        private bool _trackFullVersion;

        /// <summary>
        /// Not serialized. It starts empty, so the first read of fullVersionAppUrlScheme fills it
        /// from fullVersionAppId.
        /// </summary>
        [NonSerialized]
        private string _fullVersionAppUrlScheme = string.Empty;

        /// <summary>
        /// These two dictionaries are indexed without a null check or fallback, so they must
        /// contain the active type before their properties are read.
        /// </summary>
        [InspectorHidePrimary][SerializeField]
        private Dictionary<MageAppType, string> _googleProjectNumber;
        
        [InspectorHidePrimary][SerializeField]
        private Dictionary<MageAppType, string> _googlePublicKey;
        
        [InspectorHidePrimary][SerializeField]
        private Dictionary<MageAppType, bool> _splitBinary;
        #endregion
        /// <summary>
        /// A fixed string with no backing field, so the inspector shows it read-only.
        /// </summary>
        [InspectorOrder(1.1)][ShowInInspector]
        public string companyName 
        {
            get
            {
                return "Example Company";
            }
        }

        /// <summary>
        /// Both accessors create the dictionary when it is null, so a fresh asset does not throw.
        /// The getter passes "dummy" as the SafeGet fallback for the active type. The setter writes
        /// only the active type's entry and leaves the other app types untouched.
        /// </summary>
        [InspectorOrder(1.11)][ShowInInspector]
        public string productName
        {
            get
            {
                if (_productNames == null)
                {
                    _productNames = new Dictionary<MageAppType, string>();
                }
                return _productNames.SafeGet(_activeAppType, "dummy");
            }
            set
            {
                if (_productNames == null)
                {
                    _productNames = new Dictionary<MageAppType, string>();
                }
                _productNames.SafeSet(_activeAppType, value);
            }
        }

        [InspectorOrder(1.21)]
        [InspectorMargin(12)]
        [ShowInInspector]
        public MageAppType activeAppType
        {
            get
            {
                return _activeAppType;
            }
            private set
            {
                _activeAppType = value;
            }
        }

        
        /// <summary>
        /// A thin wrapper, so all version parsing in this class goes through
        /// MgCommonUtils.GetAppVersion.
        /// </summary>
        private Version GetVersion(string ver)
        {
            return MgCommonUtils.GetAppVersion(ver);
        }

        private int GetBundleCode(Version version)
        {
            return MgCommonUtils.GetAppBundleCode(version);
        }

        public int assetBundleCode
        {
            get
            {
                if (_bundleVersions == null)
                {
                    _bundleVersions = new Dictionary<MageAppType, string>();
                }
                return MgCommonUtils.GetAssetBundleCode(GetVersion(_bundleVersions.SafeGet(_activeAppType, "1.0.0.0")));
            }
        }

        [InspectorOrder(1.31)][ShowInInspector]
        public string bundleVersion
        {
            get
            {
                if (_bundleVersions == null)
                {
                    _bundleVersions = new Dictionary<MageAppType, string>();
                }
                return _bundleVersions.SafeGet(_activeAppType, "1.0.0.0");
            }

            private set
            {
                if (_bundleVersions == null)
                {
                    _bundleVersions = new Dictionary<MageAppType, string>();
                }
                // The string is parsed and then rebuilt from the Version's Major, Minor, Build and
                // Revision, so the stored value always has four dot-separated fields taken from
                // the parsed Version, not the raw input text.
                Version version = GetVersion(value);
                var val = version.Major.ToString() + '.' + version.Minor.ToString() + '.' + version.Build.ToString() + '.' + version.Revision.ToString();
                _bundleVersions.SafeSet(_activeAppType, val);
            }
        }

        /// <summary>
        /// The public way to change the version. It goes through the private bundleVersion setter,
        /// so only the active type's entry is rewritten.
        /// </summary>
        public void UpdateBuildVersion(string newVersion, bool updatePlayerSetings = true)
        {
            bundleVersion = newVersion;
        }

        [InspectorOrder(2.11)]
        [ShowInInspector]
        [InspectorDivider]
        [InspectorMargin(12)]
        public bool prerenderedIcon
        {
            get
            {
                return _prerenderedIcon;
            }
            private set
            {
                _prerenderedIcon = value;
            }
        }

        /// <summary>
        /// Replaces the whole dictionary with three placeholder entries, for freemium, paid and
        /// free, each "dummy" followed by ConvertToString of the type. Any values that were there
        /// before are discarded, which is why callers run it only when the field is null.
        /// </summary>
        private void __InitShortBundlesId()
        {
            _shortBundleIds = new Dictionary<MageAppType, string>
            {
                { MageAppType.freemium, "dummy" + MageAppType.freemium.ConvertToString() },
                { MageAppType.paid, "dummy" + MageAppType.paid.ConvertToString() },
                { MageAppType.free, "dummy" + MageAppType.free.ConvertToString() }
            };
        }

        [InspectorOrder(2.31)]
        [ShowInInspector]
        [InspectorDivider]
        [InspectorMargin(8)]
        public string shortBundleId
        {
            // Indexes the dictionary directly with no lazy creation, so it throws when the
            // dictionary is null or lacks the active type.
            get
            {
                return _shortBundleIds[_activeAppType];
            }
            private set
            {
                _shortBundleIds[_activeAppType] = value;
            }
        }

        [InspectorOrder(2.36)]
        [ShowInInspector]
        public string prefixBundleId
        {
            get
            {
                // Uses the activeAppType property, not the field. Both read the same value.
                return _prefixBundleId[activeAppType];
            }
            private set
            {
                _prefixBundleId[activeAppType] = value;
            }
        }

        public string GetPrefixBundleId(MageAppType appType)
        {
            return _prefixBundleId[appType];
        }

        /// <summary>
        /// Lower-cased with invariant culture for the active type only. GetPrefixBundleId returns
        /// the original casing.
        /// </summary>
        public string GetLowerInvariantPrefixBundleId()
        {
            return _prefixBundleId[activeAppType].ToLowerInvariant();
        }

        [InspectorOrder(2.4)]
        [InspectorHeader("Application Bundle Identifier:")]     
        [InspectorDivider]
        [InspectorMargin(12)]
        [InspectorIndent]       
        [InspectorTooltip("!C BundleIdentifier = prefixBundleId + shortBundleId")]
        [NotSerialized][ShowInInspector]
        public string bundleIdentifier
        {
            get
            {
                // Composes prefix "." short. For example, prefix "a.b" with short id "c" gives
                // "a.b.c", and an empty or null short id gives "a.b.*". Both parts come from the
                // active type.
                string bundle = shortBundleId;
                bundle = !string.IsNullOrEmpty(bundle) ? prefixBundleId + '.' + bundle : prefixBundleId + ".*";
                return bundle;
            }
        }

        [InspectorOrder(2.425)]
        [InspectorHeader("Application tag")]
        [InspectorIndent]
        [ShowInInspector]
        [NotSerialized]
        public string appTag
        {
            get
            {
                return _appTag;
            }
            private set
            {
                _appTag = value;
            }
        }

        public void UpdateAppTag(string tag)
        {
            // Accepts only a non-empty tag, and only while no tag is stored. The first non-empty
            // tag wins: after UpdateAppTag("x"), a later UpdateAppTag("y") leaves "x".
            if (string.IsNullOrEmpty(tag) || !string.IsNullOrEmpty(_appTag))
            {
                return;
            }
            _appTag = tag;
        }

        public string GetBundleIdentifier(MageAppType appType)
        {
            // Works for any app type, not just the active one. A null short-id dictionary, or a
            // missing or empty short id, produces the wildcard form prefix + ".*". The prefix
            // lookup still requires an entry for appType.
            if (_shortBundleIds == null)
            {
                return GetPrefixBundleId(appType) + ".*";
            }
            string bundle = _shortBundleIds.SafeGet(appType, string.Empty);
            return !string.IsNullOrEmpty(bundle) ? GetPrefixBundleId(appType) + '.' + bundle : GetPrefixBundleId(appType) + ".*";
        }


        [InspectorOrder(3.11)]
        [ShowInInspector]
        [InspectorDivider]
        [InspectorIndent]
        [InspectorTooltip("App ID приложения используется при поиске в AppStore, etc.")]
        [InspectorHeader("Application ID:")]
        [InspectorMargin(12)]
        public string appId
        {
            // Returns bundleIdentifier unchanged. Assignments through this property have no
            // effect.
            get
            {
                return bundleIdentifier;
            }
            private set
            {
            }
        }

        public string appUrlScheme
        {
            get
            {
                // Chains to appId, so the URL scheme, appId and bundleIdentifier are the same
                // string.
                return appId;
            }
        }

        public string activeAppTypeStr
        {
            get
            {
                // Converted once and cached in _activeAppTypeStr. Later reads return the cached
                // string.
                if (_activeAppTypeStr == null)
                {
                    _activeAppTypeStr = _activeAppType.ConvertToString();
                }
                return _activeAppTypeStr;
            }
        }

        [InspectorOrder(3.16)]
        [ShowInInspector]
        [InspectorDivider]
        [InspectorIndent]
        [InspectorName("Using Lite-Full Model")]
        [InspectorMargin(12)]
        public bool usingLiteFullModel
        {
            get
            {
                return _usingLiteFullModel;
            }
            private set
            {
                _usingLiteFullModel = value;
            }
        }

        [InspectorOrder(3.18)]
        [ShowInInspector]
        [InspectorHeader("Отслеживать наличие полной врсии на устройстве")]
        [InspectorMargin(12)]
        [InspectorShowIf("usingLiteFullModel")]
        [InspectorIndent]
        public bool trackFullVersion
        {
            get
            {
                // True only when the stored flag, usingLiteFullModel and a non-paid active type
                // all hold. With paid active, the getter returns false whatever was stored, and
                // the setter stores false.
                return _trackFullVersion && _usingLiteFullModel && activeAppType != MageAppType.paid;
            }
            private set
            {
                _trackFullVersion = value && _usingLiteFullModel && activeAppType != MageAppType.paid;
            }
        }
       
        #region FULL VERSION
        [InspectorOrder(3.2)]
        [ShowInInspector]
        [InspectorShowIf("usingLiteFullModel")]
        [InspectorIndent]
        [InspectorComment(CommentType.Warning, "App ID полной версии приложения!")]
        [InspectorTooltip("Используется в Lite версии: GetFullVersion, etc.!")]
        [InspectorMargin(12)]
        public string fullVersionAppId
        {
            // Picks the paid identifier in every case except one: the lite-full model is off and
            // freemium is active, which picks the freemium identifier.
            get
            {
                // Для iOS free === freemium!
                return usingLiteFullModel || activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.paid) : GetBundleIdentifier(MageAppType.freemium);
            }
            private set
            {
            }
        }

        [InspectorOrder(3.21)]
        [ShowInInspector]
        [InspectorShowIf("usingLiteFullModel")]
        [InspectorIndent]
        [InspectorMargin(12)]
        [InspectorComment(CommentType.Warning, "App ID лайт версии приложения!")]
        public string liteVersionAppId
        {
            get
            {
                // Для iOS для free === freemium!
                return activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.free) : GetBundleIdentifier(MageAppType.freemium);
            }
            private set
            {
            }
        }

        /// <summary>
        /// Always uses the paid identifier, independent of usingLiteFullModel or the active type,
        /// and turns it into a store URI through MgCommonUtils.GetAppStoreUri.
        /// </summary>
        public string GetFullVersionUri()
        {
            string appId = GetBundleIdentifier(MageAppType.paid);
            return MgCommonUtils.GetAppStoreUri(appId);
        }

        [NotSerialized]
        public string fullVersionAppUrlScheme
        {
            get
            {
                // Filled from fullVersionAppId on the first read, and again only while the cached
                // value is empty. After that it keeps returning the first non-empty result for the
                // life of the object.
                if (string.IsNullOrEmpty(_fullVersionAppUrlScheme))
                {
                    _fullVersionAppUrlScheme = fullVersionAppId;
                }
                return _fullVersionAppUrlScheme;
            }
        }

        public string GetFullVersionAppUrl()
        {
            return fullVersionAppUrlScheme;
        }
        #endregion

        public string fullVersionShortBundleId
        {
            get
            {
                // Uses the same selection as fullVersionAppId, but returns the short id from the
                // dictionary instead of a full identifier. It creates the placeholder set first if
                // the dictionary is null.
                if (_shortBundleIds == null)
                {
                    __InitShortBundlesId();
                }
                // Для iOS free === freemium!
                return _usingLiteFullModel || _activeAppType != MageAppType.freemium ? _shortBundleIds[MageAppType.paid] : _shortBundleIds[MageAppType.freemium];
            }
        }

        public string liteVersionShortBundleId
        {
            get
            {
                if (_shortBundleIds == null)
                {
                    __InitShortBundlesId();
                }
                return _shortBundleIds[MageAppType.free];
            }
        }

        /// <summary>
        /// Same lazy creation as the properties above. After that the direct index throws if
        /// appType has no entry.
        /// </summary>
        private string GetShortBundleId(MageAppType appType)
        {
            if (_shortBundleIds == null)
            {
                __InitShortBundlesId();
            }
            return _shortBundleIds[appType];
        }

        /// <summary>
        /// Compares the argument with the free, freemium and paid short ids, in that order, using
        /// string equality. Any match returns true. A null argument matches only a stored null. The
        /// dictionary is created from placeholders if null, but each of the three keys must exist.
        /// </summary>
        public bool IsCurrentAppProduct(string shortBundleId)
        {
            if (_shortBundleIds == null)
            {
                __InitShortBundlesId();
            }
            var tmp = _shortBundleIds[MageAppType.free];
            if (tmp == shortBundleId)
            {
                return true;
            }
            tmp = _shortBundleIds[MageAppType.freemium];
            if (tmp == shortBundleId)
            {
                return true;
            }
            tmp = _shortBundleIds[MageAppType.paid];
            if (tmp == shortBundleId)
            {
                return true;
            }
            return false;
        }

        #region ANDROID SPECIFIC


        /// <summary>
        /// Constant true. The InspectorShowIf attributes below depend on it, so the Android section
        /// is always shown.
        /// </summary>
        [NotSerialized]
        public bool isAndroid
        {
            get 
            {
                return true;
            }
        }

        [NotSerialized]
        public bool isAndroidOBB
        {
            // Constant false, independent of any stored setting.
            get
            {
                return false;
            }
        }
        [InspectorOrder(7.1)]
        [InspectorDisabled]
        [InspectorShowIf("isAndroid")]
        [InspectorTooltip("Project number from the Google cloud service")]
        [InspectorDivider]
        [ShowInInspector]
        [InspectorMargin(12)]
        public string googleProjectNumber
        {
            get
            {
                // Reads the active type's entry with a direct index, so the dictionary must be
                // present and hold that key.
                return _googleProjectNumber[_activeAppType];
            }
            private set
            {
                _googleProjectNumber[_activeAppType] = value;
            }
        }


        [InspectorOrder(7.2)]
        [InspectorDisabled]
        [InspectorShowIf("isAndroid")]
        [InspectorTooltip("public key from the Android developer portal")]
        [ShowInInspector]
        public string googlePublicKey
        {
            get
            {
                // Same rule as googleProjectNumber: a direct index, with no fallback.
                return _googlePublicKey[_activeAppType];
            }
            private set
            {
                _googlePublicKey[_activeAppType] = value;
            }
        }

        [InspectorOrder(7.5)]
        [InspectorHeader("APK Expansion")]
        [InspectorShowIf("isAndroid")]
        [InspectorMargin(10)]
        [ShowInInspector]
        public bool splitBinary
        {
            get
            {
                // Both accessors build the dictionary through DefValueForEnumKey when it is null,
                // then read or write only the active type's entry. default(bool), which is false,
                // is the read fallback.
                if (_splitBinary == null)
                {
                    _splitBinary = new Dictionary<MageAppType, bool>().DefValueForEnumKey(default(bool), false);
                }
                return _splitBinary.SafeGet(_activeAppType, default(bool));
            }
            private set
            {
                if (_splitBinary == null)
                {
                    _splitBinary = new Dictionary<MageAppType, bool>().DefValueForEnumKey(default(bool), false);
                }
                _splitBinary.SafeSet(_activeAppType, value);
            }
        }
        #endregion
    }
    #endregion
}
