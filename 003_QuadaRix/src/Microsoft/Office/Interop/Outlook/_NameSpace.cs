/*
 * Declares a COM import of Outlook's _NameSpace dispatch interface with just two members, called
 * through IDispatch by the DispIds given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// TypeIdentifier with this Guid makes the local type equivalent to the interop type of the
    /// same GUID, so Outlook objects can be cast to it.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("00063002-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _NameSpace
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(8459)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);

        /// <summary>
        /// Each optional argument is marshaled as a VARIANT, so C# callers may leave any of them
        /// out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8453)]
        void Logon([Optional][In][MarshalAs(UnmanagedType.Struct)] object Profile, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Password, [Optional][In][MarshalAs(UnmanagedType.Struct)] object ShowDialog, [Optional][In][MarshalAs(UnmanagedType.Struct)] object NewSession);
    }
}
