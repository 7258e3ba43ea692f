using System;

/// <summary>
/// Determines the mathemetical wave function to calculate the script generated texture
/// </summary>
public enum enWaveFunctions
{
    /// <summary>
    /// Resulting texture will look smooth and rounded
    /// </summary>
    sinus,
    /// <summary>
    /// Pointed wave function
    /// </summary>
    triangle,
    /// <summary>
    /// Hard edged wave function
    /// </summary>
    square,
    /// <summary>
    /// Rising wave function followed by a cliff
    /// </summary>
    sawtooth,
    /// <summary>
    /// Falling wave function followed by a cliff
    /// </summary>
    inverted_saw,
    /// <summary>
    /// Random noise function
    /// </summary>
    noise
}
