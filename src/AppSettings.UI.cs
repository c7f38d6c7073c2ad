/*
 * Declares the UISettings data fields, and the ui field that holds the block in the asset; the
 * logic lives in the other part of the class. UI is an obsolete alias of ui. The private language
 * fields here hold the values that supportedLang, isMultiLang and defaultLang read and repair.
 */
using System.Collections.Generic;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Sub Classes
    [InspectorMargin(20)]
    [InspectorName("UI")]
    [InspectorHeader("Параметры UI: язык, Resources, UIView")]
    [InspectorCategory("UI")]
    [InspectorOrder(30)]
    [ShowInInspector]    
    public UISettings ui;

    [System.Obsolete("use field: ui")]
    [InspectorHidePrimary]
    public UISettings UI
    {
        get
        {
            return ui;
        }
    }

    
    [System.Serializable]
    public partial class UISettings
    {
        /// <summary>
        /// Null by default. The supportedLang getter creates and fills it on first read.
        /// </summary>
        [UnityEngine.SerializeField]
        [InspectorHidePrimary]
        private Dictionary<MageAppUILang, bool> _supportedLang = null;

        /// <summary>
        /// Defaults to multi-language on, with en as the default language. This matches the en
        /// entry that supportedLang always forces to true.
        /// </summary>
        [InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private bool _isMultiLang = true;
        [InspectorHidePrimary]
        [UnityEngine.SerializeField]
        private MageAppUILang _defaultLang = MageAppUILang.en;        

        /// <summary>
        /// The cache read by defaultLangStr. Empty means it must be recomputed.
        /// </summary>
        private string _defaultLangStr = string.Empty;
        /// <summary>
        /// The inspector allows -2 to 300. The two negative values are special codes listed in the
        /// inspector comment, and -1, the default, is one of them.
        /// </summary>
        [InspectorRange(-2, 300)]
        [InspectorComment(CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2")]
        public int sleepTimeout = -1;
    }
    #endregion
}
