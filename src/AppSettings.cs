/*
 * Defines the AppSettings asset: a lazily loaded global instance, the cross-promotion
 * PromoSettings block and a few values taken from the project platform settings. instance loads
 * the platform-specific asset from Resources on first access and falls back to an empty instance
 * if loading throws. usingInputMT caches the active platform settings from PrjSettings on first
 * read, and activePlatform asks MgUnityHelper each time. Several promo values can be overridden by
 * Unity RemoteSettings keys, and the promo log flags are gated by the logMessages master switch.
 */
using UnityEngine;
using System;
using FullInspector;
using RENNOVIA.Services.CrossPromotion;
/**
 * This class holds global settings for the application. Typically this
 *  includes things like analytics configurations, 3rd party apikeys..
 *  The intention is that this data is static, and apart of the versions
 *  source code
 * */
public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region FIELDS
    /// <summary>
    /// Holds the cross-promotion settings. Icons, banners, logging and delays are all read through
    /// this one object.
    /// </summary>
    [InspectorMargin(20)]
    [InspectorHeader("Cross promotion")]
    [ShowInInspector]
    [InspectorCategory("Services")]
    [InspectorOrder(30)]
    [InspectorName("Promo")]
    public PromoSettings promo;
    #endregion

    #region CONSTS
    const string appConfigFolderPath = "Assets/AppConfig/";
    const string assetName = "AppSettings";
    const string subPath = "Settings/";
    /// <summary>
    /// Matches strings made only of digits and dots. For example, "1.2.3" matches and "1.2a" does
    /// not.
    /// </summary>
    const string bundleVersionPattern = "^([\\d\\.]+)$";
    #endregion

    #region STATIC FIELDS

    /// <summary>
    /// Shared by every access to instance. It stays null until the first successful load.
    /// </summary>
    private static AppSettings _instance;

    #endregion

    #region STATIC PROPERTIES
    /// <summary>
    /// Filled on the first read of usingInputMT and kept afterwards, so a later platform switch
    /// does not change the cached settings.
    /// </summary>
    private PrjSettings.PrjPlatformSettings _prjActivePlatformSettings;
    [InspectorDivider]
    [InspectorHeader("Multi Touch")]
    [InspectorTooltip("для поддержки проектов без мультитач")]
    [InspectorMargin(12)]
    [ShowInInspector]
    [InspectorOrder(48)]
    [InspectorCategory("App Info")]
    public bool usingInputMT
    {
        get
        {
            if (_prjActivePlatformSettings == null)
            {
                _prjActivePlatformSettings = PrjSettings.instance.activePlatformSettings;
            }
            return _prjActivePlatformSettings.usingInputMT;
        }
    }

    /// <summary>
    /// Passes an empty name, so the result is only the part that GetAssetNameToActivePlatform adds
    /// for the active platform.
    /// </summary>
    private static string assetNameSuffix
    {
        get
        {
            return PrjSettings.GetAssetNameToActivePlatform(string.Empty);
        }
    }


    /// <summary>
    /// The asset name with the active platform's naming applied. instance uses it to find the asset
    /// in Resources.
    /// </summary>
    public static string assetFullName
    {
        get
        {
            return PrjSettings.GetAssetNameToActivePlatform(assetName);
        }
    }

    // Returns the one and only instance of this object.
    public static AppSettings instance
    {
        get
        {
            // Loads from Resources under subPath with the ".asset" extension only while _instance
            // is null. If the load throws, a new empty AppSettings is created with
            // ScriptableObject.CreateInstance, so the caller gets default values instead of an
            // exception. A load that returns null without throwing is passed back as null and is
            // tried again on the next access.
            try
            {
                if (_instance == null)
                {
                    _instance = MgUnityHelper.CreateFromResources<AppSettings>(subPath, assetFullName, ".asset");
                }
            }
            catch
            {
                _instance = CreateInstance<AppSettings>();
            }
            return _instance;
        }
    }

    [NotSerialized]    
    [InspectorMargin(12)]
    [ShowInInspector]
    [InspectorOrder(49)]
    [InspectorCategory("App Info")]
    [InspectorHeader("Active Runtime Platform")]
    [InspectorDivider]
    [InspectorCategory("Services")]
    public MageAppPlatform activePlatform
    {
        // Not stored. It asks MgUnityHelper.platform on every read, and it is listed under two
        // inspector categories.
        get 
        {
            return MgUnityHelper.platform;
        }
    }

#endregion

    #region SubClasses

    [Serializable]
    public class PromoSettings {
        [Serializable]
        public class PromoIconSettings {
            /// <summary>
            /// Each icon gets its own animation and touch-effect settings. The two flags below
            /// decide whether copies start enabled and whether they animate on creation.
            /// </summary>
            [InspectorMargin(20)]
            [InspectorCollapsedFoldout]
            [InspectorComment(CommentType.None, "Настройки анимации префаба по умолчанию.")]
            [ShowInInspector]
            public PromoPrefabAnimationSettings animation;
            
            [InspectorMargin(20)]
            [InspectorCollapsedFoldout]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на иконку.")]
            [ShowInInspector]
            public TouchEffectParameters touchEffect;
            
            [InspectorMargin(5)]
            [InspectorComment(CommentType.None, "Создавать копии иконок во включенном состоянии.")]
            [ShowInInspector]
            public bool autoEnable = true;

            [InspectorMargin(5)]
            [InspectorComment(CommentType.None, "Автоматически запускать анимацию при создании иконки.")]
            [ShowInInspector]
            public bool autoRunAnimation = true;          
        }

        [Serializable]
        public class PromoPrefabAnimationSettings {
            [InspectorTooltip("Автоматический запуск стартовой анимации.")]
            [ShowInInspector]
            public bool autoIntro = CrossConstants.defaultAnimAutoIntro;

            [InspectorTooltip("Автоматический запуск фоновой анимации.")]
            [ShowInInspector]
            public bool autoBackground = CrossConstants.defaultAnimAutoBackground;

            [InspectorTooltip("Будет ли использоваться intro клип? Если да, первоначальное состояние префаба будет сброшено к первому кадру этого клипа, в противном случае - к первому кадру клипа background.")]
            [InspectorShowIf("_noAutoAnimation")]
            public bool startWithIntro = true;

            /// <summary>
            /// True only when both automatic intro and automatic background are off. startWithIntro
            /// is shown only in that case.
            /// </summary>
            private bool _noAutoAnimation
            {
                get
                {
                    return !autoIntro && !autoBackground;
                }
            }

            /// <summary>
            /// minDelay and maxDelay are shown only while autoBackground is on, since they space
            /// the repeated background runs.
            /// </summary>
            [InspectorShowIf("autoBackground")]
            [InspectorTooltip("Минимальная задержка между запусками фоновой анимации.")]
            public float minDelay = CrossConstants.defaultAnimMinDelay;

            [InspectorShowIf("autoBackground")]
            [InspectorTooltip("Максимальная задержка между запусками фоновой анимации.")]
            public float maxDelay = CrossConstants.defaultAnimMaxDelay;
        }

        [Serializable]
        public class PromoBannerSettings {
            [InspectorMargin(20)]
            [InspectorCollapsedFoldout]
            [InspectorComment(CommentType.None, "Настройки анимации баннера.")]
            [ShowInInspector]
            public PromoPrefabAnimationSettings animation;

            /// <summary>
            /// Three members share InspectorOrder 0.3, so their relative order among themselves
            /// comes from the inspector, not from these values.
            /// </summary>
            [InspectorMargin(10)]
            [InspectorOrder(0.3)]
            [InspectorComment(CommentType.None, "Тип баннера в системе менюшек.")]
            [ShowInInspector]
            public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

            [InspectorMargin(20)]
            [InspectorCollapsedFoldout]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на кнопку перехода.")]
            [ShowInInspector]
            public TouchEffectParameters appLinkBtnTouchEffect;

            [InspectorMargin(20)]
            [InspectorCollapsedFoldout]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на кнопку закрытия менюхи.")]
            [ShowInInspector]
            public TouchEffectParameters closeBtnTouchEffect;

            [InspectorOrder(0.3)]
            [InspectorComment(CommentType.None, "Использовать стандартный UI Container для баннеров.")]
            [ShowInInspector]
            public bool useDefaultUIContainer = true;

            [InspectorOrder(0.3)]
            [InspectorComment(CommentType.None, "Применить дополнительный скейл к баннеру.")]
            [ShowInInspector]
            public Vector3 additionalScale = Vector3.one;

            /// <summary>
            /// Fixed Resources paths, with no backing fields, so the inspector shows them
            /// read-only.
            /// </summary>
            [InspectorOrder(0.1)]
            [InspectorComment(CommentType.None, "Путь к баннеру по умолчанию в Resources.")]
            [ShowInInspector]
            public string uriDefaultBanner
            {
                get
                {
                    return "UI/cp_default_banner";
                }
            }

            [InspectorOrder(0.2)]
            [InspectorComment(CommentType.None, "Путь к файлу с настройками баннера в Resources.")]
            [ShowInInspector]
            public string uriSettingsAsset
            {
                get
                {
                    return "UI/cp_banner_settings";
                }
            }
        }

        [InspectorMargin(20)]
        [InspectorCollapsedFoldout]
        [InspectorComment(CommentType.None, "Настройки поведения иконки по умолчанию.")]
        [InspectorOrder(1.4)]
        [ShowInInspector]
        public PromoIconSettings iconSettings;

        [InspectorCollapsedFoldout]
        [InspectorMargin(20)]
        [InspectorComment(CommentType.None, "Настройки поведения баннера.")]
        [InspectorOrder(1.5)]
        [ShowInInspector]
        public PromoBannerSettings bannerSettings;

        /// <summary>
        /// Master switch for promo logging. logCP, logAnalytics and logInappBanner are each true
        /// only when this and their own flag are both on.
        /// </summary>
        [InspectorMargin(5)]
        [InspectorOrder(1.6)]
        [InspectorComment(CommentType.None, "Вывод в консольку сообщений о процессе работы со встречкой.")]
        [ShowInInspector]
        public bool logMessages = false;

        /// <summary>
        /// The three private flags are shown only while logMessages is on. Callers read them
        /// through the gated properties below.
        /// </summary>
        [InspectorOrder(1.7)]
        [InspectorComment(CommentType.None, "Загрузка встречки.")]
        [InspectorShowIf("logMessages")]
        [SerializeField]
        private bool _logCP = false;

        [InspectorOrder(1.8)]
        [InspectorComment(CommentType.None, "Состав отправляемых в Unity Analytics сообщений.")]
        [InspectorShowIf("logMessages")]
        [SerializeField]
        private bool _logAnalytics = false;

        [InspectorOrder(1.9)]
        [InspectorComment(CommentType.None, "Загрузка баннера после встроенной покупки.")]
        [InspectorShowIf("logMessages")]
        [SerializeField]
        private bool _logInappBanner = false;

        public bool logCP
        {
            // For example, with _logCP true and logMessages false, the result is false.
            get
            {
                return logMessages && _logCP;
            }
        }

        public bool logAnalytics
        {
            get
            {
                return logMessages && _logAnalytics;
            }
        }

        public bool logInappBanner
        {
            get
            {
                return logMessages && _logInappBanner;
            }
        }

        [InspectorMargin(5)]
        [InspectorOrder(0.2)]
        [InspectorComment(CommentType.None, "(сек) Время ожидания перед загрузкой бандлов нового языка.")]
        [ShowInInspector]
        [SerializeField]
        private int _loadNewLangDelay = 60;
        public int loadNewLangDelay
        {
            get
            {
                // A RemoteSettings value under the key from CrossConstants overrides the
                // serialized 60 seconds whenever the key exists.
                if (UnityEngine.RemoteSettings.HasKey(CrossConstants.loadNewLangDelayRSKey))
                {
                    return RemoteSettings.GetInt(CrossConstants.loadNewLangDelayRSKey);
                }
                return _loadNewLangDelay;
            }
        }

        [InspectorMargin(5)]
        [InspectorOrder(0.3)]
        [InspectorComment(CommentType.None, "(сек) Время ожидания перед удалением неиспользуемых бандлов.")]
        [ShowInInspector]
        [SerializeField]
        private int _unloadUnusedPromoDelay = 120;
        public float unloadUnusedPromoDelay
        {
            get
            {
                // Same override pattern as loadNewLangDelay, but read as a float. The serialized
                // int of 120 is converted to 120.0 when no remote key exists.
                if (UnityEngine.RemoteSettings.HasKey(CrossConstants.unloadUnusedPromoDelayRSKey))
                {
                    return RemoteSettings.GetFloat(CrossConstants.unloadUnusedPromoDelayRSKey);
                }
                return _unloadUnusedPromoDelay;
            }
        }

        [InspectorMargin(5)]
        [InspectorOrder(0.1)]
        [InspectorComment(CommentType.None, "Позиция контейнера, в котором хранится встречка. В эту же позицию встречка выгружается по умолчанию.")]
        [ShowInInspector]
        public Vector3 containerPosition = new Vector3(-10000, -10000, 10000);

        [InspectorMargin(5)]
        [InspectorOrder(0.4)]
        [InspectorComment(CommentType.None, "Включить аналитику по сбору данных о частоте смены языка.")]
        [ShowInInspector]
        public bool enableLangChangeAnalytics = true;
    }

    #endregion
}
