/*
 * Declares Win32 imports for window, cursor, monitor, registry, file-version and string calls,
 * plus small handlers that change shared static settings flags on Module1 (direction bits, wait,
 * corner, drag, autosave, easy) or close the settings window. The remaining helpers read and write
 * named input elements in the HTML page hosted by a WebBrowser control. Each looks up elements by
 * name in the document's All collection and works only on the first match. When the collection or
 * element is missing, getters fall back to "0" and setters return false, so callers can't tell a
 * missing field from a real "0".
 */
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal unsafe partial class Module1
{

    /// <summary>
    /// The imports are raw pointer signatures, so callers need an unsafe context. SetLastError=true
    /// makes Marshal.GetLastWin32Error meaningful after each call. Sleep blocks the calling thread
    /// for the given milliseconds.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="Sleep", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void Sleep(uint p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="DestroyWindow", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int DestroyWindow(HWND__* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("shlwapi.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="PathQuoteSpacesW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int PathQuoteSpacesW(char* p0);

    /// <summary>
    /// wcscmp is the only Cdecl import because it comes from the C runtime rather than a Win32 DLL.
    /// It returns a negative, zero or positive value by ordinal comparison of two null-terminated
    /// wide strings.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="wcscmp", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int wcscmp(char* p0, char* p1);

    /// <summary>
    /// Returns the byte size needed for the version block, or 0 on failure. The normal order is
    /// this call, then GetFileVersionInfoW into a buffer of that size, then VerQueryValueW on that
    /// same buffer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("version.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetFileVersionInfoSizeW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern uint GetFileVersionInfoSizeW(char* p0, uint* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="lstrlenW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int lstrlenW(char* p0);

    /// <summary>
    /// p2 is the buffer length in characters, and a null module handle names the current
    /// executable. A return equal to p2 signals truncation.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetModuleFileNameW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern uint GetModuleFileNameW(HINSTANCE__* p0, char* p1, uint p2);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("version.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="VerQueryValueW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int VerQueryValueW(void* p0, char* p1, void** p2, uint* p3);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("version.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetFileVersionInfoW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int GetFileVersionInfoW(char* p0, uint p1, uint p2, void* p3);

    /// <summary>
    /// Returns null when no top-level window matches the class and title.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="FindWindowW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern HWND__* FindWindowW(char* p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetWindowLongW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int GetWindowLongW(HWND__* p0, int p1);

    /// <summary>
    /// Returns the previous value at index p1, which lets a caller restore it later.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="SetWindowLongW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int SetWindowLongW(HWND__* p0, int p1, int p2);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="SendMessageW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);

    /// <summary>
    /// The point is passed by value, and p1 chooses what is returned when the point lies on no
    /// monitor.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="MonitorFromPoint", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern HMONITOR__* MonitorFromPoint(tagPOINT p0, uint p1);

    /// <summary>
    /// The high bit of the result, a negative short, means the key is currently down.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetAsyncKeyState", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern short GetAsyncKeyState(int p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="SetCursorPos", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int SetCursorPos(int p0, int p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetCursorPos", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int GetCursorPos(tagPOINT* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetSystemMetrics", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int GetSystemMetrics(int p0);

    /// <summary>
    /// The cbSize field of the struct must be set before the call, or it fails.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GetMonitorInfoW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int GetMonitorInfoW(HMONITOR__* p0, tagMONITORINFO* p1);

    /// <summary>
    /// The registry functions return their error code directly, with 0 meaning success, rather than
    /// through the last-error value. Handles from RegOpenKeyExW or RegCreateKeyExW must be released
    /// with RegCloseKey.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegSetValueExW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegSetValueExW(HKEY__* p0, char* p1, uint p2, uint p3, byte* p4, uint p5);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegCloseKey", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegCloseKey(HKEY__* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegOpenKeyExW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegDeleteValueW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegDeleteValueW(HKEY__* p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegDeleteKeyW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegDeleteKeyW(HKEY__* p0, char* p1);

    /// <summary>
    /// p5 is in/out. It gives the buffer size in bytes on entry and receives the data size on
    /// return.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegQueryValueExW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("advapi32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="RegCreateKeyExW", SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int RegCreateKeyExW(HKEY__* p0, char* p1, uint p2, char* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

    internal static void dir(int n)
    {
        // Only the low four bits are direction flags, and bit 0x10 is kept apart so the toggle
        // can't disturb it.
        byte b = (byte)(flagDirection & 0xF);
        // If every bit of n is already set, those bits are cleared; otherwise all of them are set.
        // For example, with flagDirection 0x13 and n 2, b is 3, both bits of 2 are present, so b
        // becomes 1 and the flag becomes 0x11. With n 4, b becomes 7 and the flag becomes 0x17.
        b = (b & n) != n ? (byte)(b | n) : (byte)(b & ~n);
        // The preserved 0x10 bit is merged back in so it survives the toggle.
        flagDirection = (byte)(b | (flagDirection & 0x10));
    }

    internal static void wait(int n)
    {
        // The value is stored as given, with no range check.
        flagWait = n;
    }

    internal static void corner(ushort r)
    {
        flagCorner = r;
    }

    internal static void drag()
    {
        // Comparing with false flips the flag, so each call inverts the drag setting.
        flagDrag = flagDrag == false;
    }

    internal static void autosave()
    {
        flagAutosave = flagAutosave == false;
    }

    internal static void quit()
    {
        // DestroyWindow succeeds only on the thread that created settingsWindow.
        DestroyWindow(settingsWindow);
    }

    internal static void easy()
    {
        flagEasy = flagEasy == false;
    }

    /// <summary>
    /// Returns the checkbox's value attribute when it is checked, and "0" when it is unchecked or
    /// cannot be found.
    /// </summary>
    internal static string GetCheckboxValue(WebBrowser control, string name)
    {
        HtmlElementCollection all = control.Document.All;
        if (all == null)
        {
            return "0";
        }
        HtmlElementCollection matches = all.GetElementsByName(name);
        // When several elements share the name, only the first is used.
        HtmlElement element = matches.Count > 0 ? matches[0] : null;
        if (element == null)
        {
            return "0";
        }
        // The WebBrowser wrapper reports the boolean checked property as the text "True" or
        // "False", and the comparison is case-sensitive.
        return element.GetAttribute("checked") != "True" ? "0" : element.GetAttribute("value");
    }

    /// <summary>
    /// A value of -1 toggles the checkbox; any other nonzero value checks it and 0 unchecks it.
    /// Returns true once an element was found and written.
    /// </summary>
    internal static bool SetCheckbox(WebBrowser control, string name, int value)
    {
        HtmlElementCollection all = control.Document.All;
        if (all == null)
        {
            return false;
        }
        HtmlElementCollection matches = all.GetElementsByName(name);
        HtmlElement element = matches.Count > 0 ? matches[0] : null;
        if (element == null)
        {
            return false;
        }
        if (value == -1)
        {
            // When toggling, a current "False" becomes 1 (check) and anything else becomes 0
            // (uncheck).
            value = element.GetAttribute("checked") == "False" ? 1 : 0;
        }
        if (value != 0)
        {
            element.SetAttribute("checked", "checked");
        }
        else
        {
            // An empty string is written as the checked attribute to uncheck the box.
            element.SetAttribute("checked", "");
        }
        return true;
    }

    /// <summary>
    /// Writes the value attribute of the first element with the given name, and returns false when
    /// there is none.
    /// </summary>
    internal static bool SetTextboxValue(WebBrowser control, string name, string value)
    {
        HtmlElementCollection all = control.Document.All;
        if (all == null)
        {
            return false;
        }
        HtmlElementCollection matches = all.GetElementsByName(name);
        HtmlElement element = matches.Count > 0 ? matches[0] : null;
        if (element == null)
        {
            return false;
        }
        element.SetAttribute("value", value);
        return true;
    }

    /// <summary>
    /// A real field holding "0" reads the same as a missing field.
    /// </summary>
    internal static string GetTextboxValue(WebBrowser control, string name)
    {
        HtmlElementCollection all = control.Document.All;
        if (all == null)
        {
            return "0";
        }
        HtmlElementCollection matches = all.GetElementsByName(name);
        HtmlElement element = matches.Count > 0 ? matches[0] : null;
        if (element == null)
        {
            return "0";
        }
        return element.GetAttribute("value");
    }

    /// <summary>
    /// Does the same lookup and write as SetTextboxValue, so either can set any named input.
    /// </summary>
    internal static bool SetFormValue(WebBrowser control, string name, string value)
    {
        HtmlElementCollection all = control.Document.All;
        if (all == null)
        {
            return false;
        }
        HtmlElementCollection matches = all.GetElementsByName(name);
        HtmlElement element = matches.Count > 0 ? matches[0] : null;
        if (element == null)
        {
            return false;
        }
        element.SetAttribute("value", value);
        return true;
    }

    /// <summary>
    /// Behaves the same as GetTextboxValue, with the same "0" fallback for a missing document
    /// collection or element.
    /// </summary>
    internal static string GetFormValue(WebBrowser control, string name)
    {
        HtmlElementCollection all = control.Document.All;
        if (all == null)
        {
            return "0";
        }
        HtmlElementCollection matches = all.GetElementsByName(name);
        HtmlElement element = matches.Count > 0 ? matches[0] : null;
        if (element == null)
        {
            return "0";
        }
        return element.GetAttribute("value");
    }
}
