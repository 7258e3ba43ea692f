/// <summary>
/// Determines the color channels that are affected by a brush
/// </summary>
public enum enColorchannels
{
    /// <summary>
    /// All color channels are affected
    /// </summary>
    all,
    /// <summary>
    /// The red channel will be affected
    /// </summary>
    red,
    /// <summary>
    /// The blue channel will be affected
    /// </summary>
    blue,
    /// <summary>
    /// The green channel will be affected
    /// </summary>
    green
}
