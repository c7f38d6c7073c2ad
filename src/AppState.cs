using System;

public class LanguageChangedEventArgs : EventArgs
{
    public MageAppUILang PreviousLanguage { get; private set; }

    public LanguageChangedEventArgs(MageAppUILang previousLanguage)
    {
        PreviousLanguage = previousLanguage;
    }
}

/// <summary>
/// Run-time state of the app: the UI language and the UI views that are open.
/// </summary>
public class AppState : GlobalSingletonBehaviour<AppState>
{
    private MageAppUILang _currentLang = MageAppUILang.ML_ANY;

    public MageAppUIViewMode uiViewMode = MageAppUIViewMode.None;

    public event Action<LanguageChangedEventArgs> AppLanguageChanged;

    /// <summary>
    /// ML_ANY until the game sets a language; each change raises AppLanguageChanged.
    /// </summary>
    public MageAppUILang currentLang
    {
        get
        {
            return _currentLang;
        }
        set
        {
            if (_currentLang == value)
            {
                return;
            }
            var previous = _currentLang;
            _currentLang = value;
            if (AppLanguageChanged != null)
            {
                AppLanguageChanged(new LanguageChangedEventArgs(previous));
            }
        }
    }
}
