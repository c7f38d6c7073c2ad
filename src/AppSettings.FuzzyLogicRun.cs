/*
 * Holds the sleep period for services with fuzzy launch logic, plus a run flag shown read-only in
 * the inspector. Only sleepTimeOut is an editable stored value. disableRun carries NotSerialized
 * and InspectorDisabled, so the asset does not keep it as a setting.
 */
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Sub Classes
    [InspectorHeader("Fuzzy logic")]
    [InspectorCategory("Services")]
    [InspectorOrder(21.2)]
    [ShowInInspector]
    [InspectorMargin(20)]
    public FuzzyRunServicesSettings fuzzyRunServices;

    [System.Serializable]
    public class FuzzyRunServicesSettings
    {
        /// <summary>
        /// Measured in hours. The inspector limits it to between 0 and 72, and it defaults to 25.
        /// </summary>
        [InspectorOrder(1)]
        [InspectorTooltip("время в часах")]
        [InspectorRange(0f, 72f)]
        [InspectorComment(CommentType.None, "Период сна(в часах) для сервисов с нечеткой логикой запуска")] 
        public float sleepTimeOut = 25f;
        
        /// <summary>
        /// Defaults to false and is disabled in the inspector. Code assigns it through the public
        /// field.
        /// </summary>
        [InspectorOrder(2)]
        [InspectorDisabled]
        [InspectorComment(CommentType.None, "Индикатор запуска сервисов с Fuzzy logic")] 
        [NotSerialized]
        [ShowInInspector]
        public bool disableRun = false;
    }
    #endregion
}
