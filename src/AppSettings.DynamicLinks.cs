/*
 * Adds a DynamicLinksSettings block to the Services category. Its only member is a runtime state
 * object that is marked NonSerialized, so it is never stored in the asset.
 */
using UnityEngine;
using FullInspector;


public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Sub Classes
    [InspectorMargin(20)]
    [InspectorHeader("DynamicLinks Settings ")]
    [InspectorName("Dynamic Links")]
    [InspectorCategory("Services")]
    [InspectorOrder(21.1)]
    [ShowInInspector]
    public DynamicLinksSettings dynamicLinks;

    [System.Serializable]
    public class DynamicLinksSettings
    {
        /// <summary>
        /// NonSerialized, so it is empty after the asset loads and holds only what code assigns
        /// while running.
        /// </summary>
        [System.NonSerialized]
        public RENNOVIA.Services.DynamicLinks.AppsIdentifiersState appsIndetifersState;
    }
    #endregion
}
