/*
 * Keeps push-notification settings for each app type and exposes the entry for the current one.
 * pns joins this dictionary with appInfo.activeAppType, so switching the active type changes which
 * PNSSettings is returned. enabled is computed from the device on every read rather than stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Properties
    /// <summary>
    /// Nothing here creates it, so pnsList is null until serialized data supplies it.
    /// </summary>
    [UnityEngine.SerializeField][InspectorHidePrimary]
    private Dictionary<MageAppType, PNSSettings> _pnsList;

    [InspectorName("PNSList")]
    [InspectorMargin(20)]
    [InspectorHeader("Push Notification Service")]
    [InspectorCategory("Services")]
    [InspectorOrder(10.3)]
    [ShowInInspector]
    public Dictionary<MageAppType, PNSSettings> pnsList
    {
        get
        {
            return _pnsList;
        }
        
        private set
        {
            _pnsList = value;
        }
    }

    /// <summary>
    /// Requires appInfo to be set, and the dictionary to be non-null and hold the active type.
    /// Otherwise the read throws.
    /// </summary>
    public PNSSettings pns
    {
        get
        {
             return _pnsList[appInfo.activeAppType];
        }
    }
    #endregion

    #region SubClasses
    [Serializable]
    public class PNSSettings
    {
        /// <summary>
        /// The inspector allows 0 to 10 seconds. The default of 0 means no wait.
        /// </summary>
        [InspectorMargin(2)]
        [InspectorHeader("Время ожидания Push инициализации (в сек.)")]
        [InspectorRange(0, 10)]
        public float timeWaitPushInit = 0f;

        /// <summary>
        /// Disabled in the inspector, so it is edited only through serialized data or code.
        /// </summary>
        [InspectorMargin(1)]
        [InspectorDisabled]
        public string oneSignalAppId;

        /// <summary>
        /// Recomputed on each read from SysUtilsProxy: false on TV devices or when apiLevel is
        /// below 16, true otherwise. No stored setting affects it.
        /// </summary>
        [InspectorHidePrimary]
        public bool enabled
        {
            get
            {
                return !SysUtilsProxy.isTV &&
                       SysUtilsProxy.apiLevel >= 16;
            }
        }
    }
    #endregion
}
