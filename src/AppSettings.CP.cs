/*
 * Groups the cross-promotion service switches and resource paths into one serializable CPSettings
 * block. The cp field is the storage, and CP is an obsolete read-only alias for it. The values are
 * plain data with inspector defaults and ranges; this class applies no checks of its own when they
 * are read.
 */
using System;
using UnityEngine;
using FullInspector;
using System.Collections.Generic;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region SubClasses
    [InspectorMargin(20)]
    [InspectorHeader("Cross-promotion service (CP)")]
    [InspectorName("CP")]
    [InspectorCategory("Services")]
    [InspectorOrder(20.1)]
    [ShowInInspector]
    public CPSettings cp;

    /// <summary>
    /// Returns the same cp instance. Reads and writes through it affect the field.
    /// </summary>
    [System.Obsolete("use field: cp")]
    [InspectorHidePrimary]
    public CPSettings CP
    {
        get
        {
            return cp;
        }
    }

    [System.Serializable]
    public class CPSettings
    {
        [InspectorComment(CommentType.Warning, "TestMode!")]
        [InspectorOrder(1f)]
        public bool testMode = false;

        [InspectorComment(CommentType.Warning, "Отключить кросс промоушен")]
        [InspectorOrder(0.1)]
        public bool disable = false;

        /// <summary>
        /// -1 is the default. The tooltip describes -1 as the value under which background loading
        /// always runs; otherwise it is a scene index.
        /// </summary>
        [InspectorComment(CommentType.None, "Индекс сцены с которой отключается фоновая загрузка контента.")][InspectorOrder(4f)]
        [InspectorTooltip("Индекс сцены с которой отключается фоновая загрузка контента. Если -1, то работает всегда.")]
        public int denyRunUpdateFromLevel = -1;

        /// <summary>
        /// Shown only while testMode is on, and the tooltip ties its effect to testMode being true.
        /// </summary>
        [InspectorComment(CommentType.None, "!D TestMode: Reseting setting.")][InspectorOrder(2f)]
        [InspectorTooltip("Применяется при testMode == true. Если true то сбрасывает сохраненные настройки!")][InspectorShowIf("testMode")]
        public bool resetActiveUpdate = true;

        [InspectorName("uiViewMode")][InspectorOrder(5f)]
        public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;
        [InspectorOrder(5.51)]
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
        /// <summary>
        /// Starts as null. uriPrefabs returns it unchanged, so readers see null until the asset
        /// supplies a dictionary.
        /// </summary>
        [UnityEngine.SerializeField][InspectorOrder(5.5)]
        [InspectorHidePrimary]
        private Dictionary<MageAppUILang, string> _uriPrefabs = null;

        /// <summary>
        /// The 0.25 second floor appears only in the inspector text. Nothing in this class clamps
        /// the value.
        /// </summary>
        [InspectorOrder(6f)][InspectorComment(CommentType.None, "Пауза перед завершением задачи загрузки изображений. (>=0.25 sec)")]
        public float waitBeforeCompleteImagesLoading = 0.25f;
    }
    #endregion
}
