/// <summary>
/// Determines the mode of the file browser
/// </summary>
public enum FileBrowserMode
{
    /// <summary>
    /// Save file
    /// </summary>
    Save,
    /// <summary>
    /// Load file
    /// </summary>
    Load
}
