using System.Runtime.InteropServices;

// The Win32 types of Module1's imports, declared opaque, with only the size of the native struct,
// since nothing here reads their fields.
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HMONITOR__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HKEY__
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct tagPOINT
{
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct tagMONITORINFO
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _SECURITY_ATTRIBUTES
{
}
