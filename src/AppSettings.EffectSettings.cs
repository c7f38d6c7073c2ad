/*
 * Groups the default fading and darkened-background parameters used by visual effects into one
 * EffectSettings block in the UI category. Effect is an obsolete alias of the effect field. The
 * three parameter objects are plain public fields whose contents are defined by their own types.
 */
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer>
{
    #region SubClasses
    [InspectorMargin(20)]
    [InspectorCategory("UI")]
    [InspectorHeader("Параметры Effects: fading")]
    [InspectorOrder(30.1)]
    [ShowInInspector]
    public EffectSettings effect;

    [System.Obsolete("use field: effect")]
    [InspectorHidePrimary]
    public EffectSettings Effect
    {
        get
        {
            return effect;
        }
    }

    [System.Serializable]
    public class EffectSettings
    {
        /// <summary>
        /// The tooltips give each field's purpose: the default screen fade, the Parental Gate
        /// backdrop and the cross-promotion banner backdrop.
        /// </summary>
        [InspectorTooltip("Параметры по умолчанию для ScreenFading")]
        public Mage.Effects.FadingParams fading;

        [InspectorTooltip("Параметры по умолчанию для фона затемнения Parental Gate")]
        public Mage.Effects.BackScreenParams parentalGateBackScreen;

        [InspectorTooltip("Параметры по умолчанию для фона затемнения банера Cross Promotion")]
        public Mage.Effects.BackScreenParams crossPromoBannerBackScreen;
    }
    #endregion
}
