/*
 * Describes in-app purchase presentation: which UI view and prefab paths are used. The enabled
 * flag switches the inspector between two mutually exclusive groups. With purchases on, it shows
 * uiViewMode and uriPrefabs; with them off, it shows the get-full-version view mode and its prefab
 * map. IAP is an obsolete alias of the iap field.
 */
using UnityEngine;
using FullInspector;
using System.Collections.Generic;
using System;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Sub Classes
    [InspectorHeader("IAP: in-app purchases")]
    [InspectorMargin(20)]
    [InspectorName("IAP")]
    [InspectorCategory("Services")]
    [InspectorOrder(10.2)]
    [ShowInInspector]
    public IAPSettings iap;

    [System.Obsolete("use field: iap")]
    [InspectorHidePrimary]
    public IAPSettings IAP
    {
        get
        {
            return iap;
        }
    }

    
    [System.Serializable]
    public class IAPSettings
    {
        /// <summary>
        /// Controls only inspector visibility here. The ShowIf and HideIf attributes below read it
        /// by name.
        /// </summary>
        [InspectorOrder(1f)]
        public bool enabled;

        [InspectorOrder(2f)][InspectorShowIf("enabled")]
        [InspectorName("UIView Mode")]
        public MageAppUIViewMode uiViewMode = MageAppUIViewMode.InAppView;

        [InspectorOrder(2.1)]
        [InspectorName("Broadcast PlayMaker Events")]
        public bool broadcastPMEvents = true;
        
        /// <summary>
        /// Shown only while enabled is false, opposite to uiViewMode.
        /// </summary>
        [InspectorOrder(2.05)]
        [InspectorHideIf("enabled")]
        public MageAppUIViewMode getFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

        [InspectorOrder(3.1)][InspectorShowIf("enabled")]
        [ShowInInspector]
        public Dictionary<MageAppUILang, string> uriPrefabs
        {
            get
            {
                return _uriPrefabs;
            }
            private set
            {
                _uriPrefabs = value;
            }
        }
        [InspectorOrder(3.15)][InspectorHideIf("enabled")]
        [ShowInInspector]
        public Dictionary<MageAppUILang, string> getFullVersionUriPrefabs
        {
            get
            {
                return _uriGfVPrefabs;
            }
            private set
            {
                _uriGfVPrefabs = value;
            }
        }

        /// <summary>
        /// The stored maps behind the two properties above. The properties, not these fields, are
        /// what the inspector displays.
        /// </summary>
        [UnityEngine.SerializeField][InspectorOrder(3f)]
        [InspectorHidePrimary]
        private Dictionary<MageAppUILang, string> _uriPrefabs;
        [UnityEngine.SerializeField]
        [InspectorOrder(3.05)]
        [InspectorHidePrimary]
        private Dictionary<MageAppUILang, string> _uriGfVPrefabs;
        /// <summary>
        /// The inspector limits it to between 0.2 and 2.5 seconds, and the default sits at the
        /// lower bound.
        /// </summary>
        [InspectorTooltip("Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов")]
        [InspectorRange(0.2f, 2.5f)][InspectorOrder(4.1)]
        public float timeWaitBeforeClose = 0.2f;
    }
    #endregion
}
