using System;

/// <summary>
/// Touch effect of a button; the settings carry it and set no values of it yet.
/// </summary>
[Serializable]
public class TouchEffectParameters
{
}
