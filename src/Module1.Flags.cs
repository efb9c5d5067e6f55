
internal unsafe partial class Module1
{
    // The settings, as the commands change them and the settings page shows them.
    internal static byte flagDirection;
    internal static int flagWait;
    internal static ushort flagCorner;
    internal static bool flagDrag;
    internal static bool flagAutosave;
    internal static bool flagEasy;

    /// <summary>
    /// The settings window, which quit() destroys.
    /// </summary>
    internal static HWND__* settingsWindow;
}
