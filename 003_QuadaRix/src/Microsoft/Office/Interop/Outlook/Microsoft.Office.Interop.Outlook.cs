namespace Microsoft.Office.Interop.Outlook {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Embedded COM type that declares only the Items property. The GUID and DispId must match the
  /// Outlook type library.
  /// </summary>
  [ComImport, Guid("00063006-0000-0000-C000-000000000046"), TypeIdentifier]
  public interface MAPIFolder {
    [DispId(12544)]
    Items Items { [MethodImpl(MethodImplOptions.InternalCall), DispId(12544)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }
}
