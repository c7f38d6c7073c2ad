/*
 * Implements the UISettings properties for language choice, resource paths and the click sound,
 * using fields declared in the other part of UISettings. supportedLang repairs its dictionary on
 * read, adding missing languages as false and forcing en to true. defaultLang validates new values
 * against it when isMultiLang is on. defaultLangStr caches the string form of the default
 * language. Both setters that change the language empty the cache, so the next read rebuilds it.
 * The path properties are constants, and uriClick joins the sounds path with clickName.
 */
using UnityEngine;
using System;
using RENNOVIA;
using System.Collections.Generic;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
    #region Sub Classes
    public partial class UISettings
    {
        #region Fields
        /// <summary>
        /// supportedLang is refilled whenever it holds fewer than this many entries, and its setter
        /// accepts only a dictionary with exactly this many.
        /// </summary>
        private const int langCount = 19;

        /// <summary>
        /// Not serialized. It starts as "SingleClick", the same value the clickName setter falls
        /// back to.
        /// </summary>
        [NonSerialized]
        private string _clickName = "SingleClick";

        #endregion
        
        #region Properties
        [InspectorComment(CommentType.None, "!R")][ShowInInspector]
        public bool isMultiLang
        {
            get
            {
                return _isMultiLang;
            }
            // Turning the flag on also resets the default language to en and clears the cached
            // string. Turning it off leaves the current default alone.
            private set
            {
                _isMultiLang = value;
                if (_isMultiLang)
                {
                    _defaultLang = MageAppUILang.en;
                    _defaultLangStr = string.Empty;
                }
            }
        }

        [InspectorComment(CommentType.None, "!R")][ShowInInspector]
        public MageAppUILang defaultLang
        {
            get
            {
                return _defaultLang;
            }
            private set
            {
                // The cache is cleared first, even when the new value is then rejected. The next
                // defaultLangStr read therefore rebuilds it from whatever default is still set.
                _defaultLangStr = string.Empty;
                if (_isMultiLang)
                {
                    // With multi-language on and en supported, only en is accepted. For example,
                    // assigning another language logs an error and leaves _defaultLang unchanged.
                    // When en is not supported, a different language is accepted only if it is
                    // marked supported. Otherwise the error branch below runs.
                    if (supportedLang[MageAppUILang.en])
                    {
                        if (value == MageAppUILang.en)
                        {
                            _defaultLang = value;
                        }
                        else
                        {
                            UnityEngine.Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value + "' no suppoerted value!");
                        }
                    }
                    else if (value != MageAppUILang.en && supportedLang[value])
                    {
                        _defaultLang = value;
                    }
                    else
                    {
                        UnityEngine.Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value + "' is not suppoerted lang!");
                    }                    
                }
                else
                {
                    // With multi-language off, any value is accepted without checks.
                    _defaultLang = value;
                }
            }
        }

        public string defaultLangStr
        {
            get
            {
                // An empty string means not computed yet. Both setters above empty it, so the next
                // read converts the current defaultLang again.
                if (string.IsNullOrEmpty(_defaultLangStr))
                {
                    _defaultLangStr = MgUnityExtension.ConvertToString(defaultLang);
                }
                return _defaultLangStr;
            }
        }

        [InspectorShowIf("_isMultiLang")]
        [ShowInInspector]
        public Dictionary<MageAppUILang, bool> supportedLang
        {
            get
            {
                // The repair runs only when the dictionary is null or short. It adds every missing
                // enum value as false and then sets en to true. For example, a stored dictionary
                // with five entries, including en set to false, comes back with all values present
                // and en true. A full dictionary is returned untouched, even if en is false there.
                if (_supportedLang == null || _supportedLang.Count < langCount)
                {
                    if (_supportedLang == null)
                    {
                        _supportedLang = new Dictionary<MageAppUILang, bool>();
                    }
                    foreach (MageAppUILang value in Enum.GetValues(typeof(MageAppUILang)))
                    {
                        if (!_supportedLang.ContainsKey(value))
                        {
                            _supportedLang.Add(value, false);
                        }
                    }
                    _supportedLang[MageAppUILang.en] = true;
                }
                return _supportedLang;
            }
            private set
            {
                // Null dictionaries and dictionaries of any size other than langCount are ignored
                // silently, so the old dictionary stays.
                if (value != null && value.Count == langCount)
                {
                    _supportedLang = value;
                }
            }
        }

        /// <summary>
        /// The obsolete alias forwards to uriHome. The same pattern holds for UriTexts, UriTextures
        /// and UriSounds with their lower-case properties.
        /// </summary>
        [System.Obsolete("AppSettings.UI.Nested.cs - use property uriHome")]
        public string UrlHome
        {
            get 
            { 
                return uriHome; 
            }
        }

        [InspectorComment(CommentType.None, "Сайт: домашняя страница")][ShowInInspector]
        [InspectorMargin(12)]
        public string uriHome
        {
            get
            {
                return "http://www.company.example";
            }
        }

        [System.Obsolete("AppSettings.UI.Nested.cs - use property uriTexts")]
        public string UriTexts
        {
            get 
            { 
                return uriTexts; 
            }
        }
        /// <summary>
        /// The value ends with a slash, so callers can append a resource name directly. The same
        /// holds for uriTextures and uriSounds.
        /// </summary>
        [InspectorComment(CommentType.None, "Путь к текстовым assets в Resources")][ShowInInspector]
        public string uriTexts
        {
            get
            {
                return "UI/Texts/";
            }
        }

        [System.Obsolete("AppSettings.UI.Nested.cs - use property uriTextures")]
        public string UriTextures
        {
            get 
            { 
                return uriTextures; 
            }
        }

        [InspectorComment(CommentType.None, "Путь к текстурам в Resources")][ShowInInspector]
        public string uriTextures
        {
            get
            {
                return "UI/Textures/";
            }
        }

        [System.Obsolete("AppSettings.UI.Nested.cs - use property uriSounds")]
        public string UriSounds
        {
            get 
            { 
                return uriSounds; 
            }
        }

        [ShowInInspector]
        [InspectorComment(CommentType.None, "Путь к звуковым эффектам в Resources")]
        public string uriSounds
        {
            get
            {
                return "UI/Sounds/";
            }
        }

        [InspectorComment(CommentType.None, "Имя аудиофайла клика")][ShowInInspector]
        public string clickName
        {
            get
            {
                return _clickName;
            }
            private set
            {
                // Null or empty input falls back to "SingleClick" instead of clearing the name, so
                // uriClick always ends in a non-empty name.
                if (!string.IsNullOrEmpty(value))
                {
                    _clickName = value;
                }
                else
                {
                    _clickName = "SingleClick";
                }
            }
        }

        [ShowInInspector]
        public string uriClick
        {
            // The sounds path joined with the click name. With the defaults this gives
            // "UI/Sounds/SingleClick".
            get
            {
                return uriSounds + clickName;
            }
        }

        #endregion //PROPERTIES
    }
    #endregion
}
