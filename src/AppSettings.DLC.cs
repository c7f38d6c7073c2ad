/*
 * Exposes downloadable-content settings as a serializable DLCSettings block whose only member is a
 * fixed content URI. The URI has no backing field, so it is the same for every asset and cannot be
 * edited in the inspector. DLC is an obsolete alias of the dlc field.
 */
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
#region SubClasses
    [InspectorMargin(20)]
    [InspectorHeader("Downloadable content(DLC)")]
    [InspectorName("DLC")]
    [InspectorCategory("Services")]
    [InspectorOrder(10)]
    [ShowInInspector]
    public DLCSettings dlc;

    [System.Obsolete("use field: dlc")]
    [InspectorHidePrimary]
    public DLCSettings DLC
    {
        get
        {
            return dlc;
        }
    }
   
    [System.Serializable]
    public class DLCSettings
    {
        
        [ShowInInspector]
        [InspectorOrder(2)]
        public string suffixContentUri
        {
            get
            {
                // A hard-coded constant, returned on every read.
                return "http://content.company.example/app";
            }
        }
    }
#endregion
}
