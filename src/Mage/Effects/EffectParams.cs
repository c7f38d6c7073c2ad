using System;

namespace Mage.Effects
{
    /// <summary>
    /// Screen fading defaults; the settings carry them and set no values yet.
    /// </summary>
    [Serializable]
    public class FadingParams
    {
    }

    /// <summary>
    /// Background dimming defaults; the settings carry them and set no values yet.
    /// </summary>
    [Serializable]
    public class BackScreenParams
    {
    }
}
