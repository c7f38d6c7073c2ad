/*
 * Stores cross-promotion app links as a dictionary of AppDomainSettings keyed by domain string.
 * Each domain in turn maps MageAppType to an AppLinkSettings that holds one appId. Only the
 * property getters are public, and the nested link dictionary is created on its first read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Properties
    /// <summary>
    /// Keyed by domain string. Nothing here creates it, so appDomain returns null until serialized
    /// data supplies it.
    /// </summary>
    [UnityEngine.SerializeField][InspectorHidePrimary]
    private Dictionary<string, AppDomainSettings> _appDomains;

    [InspectorMargin(20)]
    [InspectorHeader("AppLinks - ссылки для перекрестного продвижения")]
    [InspectorCategory("Services")]
    [InspectorOrder(10.1)]
    [ShowInInspector]
    public Dictionary<string, AppDomainSettings> appDomain
    {
        get
        {
            return _appDomains;
        }

        private set
        {
            _appDomains = value;
        }
    }


    #endregion

    #region SubClasses
    [Serializable]
    public class AppDomainSettings
    {
        [UnityEngine.SerializeField][InspectorHidePrimary]
        private Dictionary<MageAppType, AppLinkSettings> _appLinks;


        /// <summary>
        /// A plain public field, read directly by callers; it does no lookup of its own.
        /// </summary>
        [InspectorMargin(10)]
        [InspectorHeader("Из платной переходить на платную")]
        [InspectorOrder(0.3f)]
        public bool paidToPaid = false;

        [InspectorMargin(20)]
        [InspectorHeader("Список AppLinks для AppDomain")]
        [InspectorOrder(0.1f)]
        [ShowInInspector]
        public Dictionary<MageAppType, AppLinkSettings> appLinks
        {
            get
            {
                // Built through DefValueForEnumKey with a null default when missing, so callers
                // get a dictionary even for an asset saved without links.
                if (_appLinks == null)
                {
                    _appLinks = new Dictionary<MageAppType, AppLinkSettings>().DefValueForEnumKey(null, true);                    
                }
                return _appLinks;
            }
            private set
            {
                _appLinks = value;
            }
        }

    }

    [Serializable]
    public class AppLinkSettings
    {
        public string appId;
    }
    #endregion
}
