/*
 * Declares a reduced set of DAO COM interfaces: opening an Access database by name, opening a
 * recordset on it, reaching its fields, adding a record and saving or closing. Each interface is
 * marked TypeIdentifier with a DAO GUID so it stands for the COM library's own type.
 */
namespace DAO {
  using System;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [ComImport, Guid("00000053-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
  public interface Fields : _DynaCollection {
    /// <summary>
    /// DispId 0 makes this the default member. The index is passed as a VARIANT, so either a field
    /// name or a number can be used.
    /// </summary>
    [DispId(0)]
    Field this[[In, MarshalAs(UnmanagedType.Struct)] object Item] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [ComImport, Guid("00000031-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Fields")]
  public interface Recordset : _DAO {
    [DispId(0)]
    Fields Fields { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x84)]
    void AddNew();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x85)]
    void Close();

    /// <summary>
    /// AddNew starts a new record, and Update saves it. The defaults 1 and false apply when a
    /// caller passes no arguments.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0xa8)]
    void Update([In] int UpdateType = 1, [In] bool Force = false);
  }

  [ComImport, Guid("00000021-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Workspaces")]
  public interface _DBEngine : _DAO {
    [DispId(0)]
    Workspaces Workspaces { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// Only Name is required. The optional VARIANT parameters may be left out, and DAO then applies
    /// its own defaults.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003000E)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Database OpenDatabase([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Options, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Connect);
  }

  [ComImport, Guid("00000071-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("TableDefs")]
  public interface Database : _DAO {
    [DispId(0)]
    TableDefs TableDefs { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003000E)]
    void Close();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030027)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Recordset OpenRecordset([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Options, [In, Optional, MarshalAs(UnmanagedType.Struct)] object LockEdit);
  }
}
