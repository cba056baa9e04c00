/*
 * Declares just the TargetPath property of the WSH shortcut COM interface, which
 * GetConnectionString uses to resolve .lnk files.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [DefaultMember("FullName")]
    [TypeIdentifier]
    [ComImport]
    public interface IWshShortcut
    {
        string TargetPath { [DispId(1005)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1005)] [param: In]
[param: MarshalAs(UnmanagedType.BStr)] set; }
    }
}
