namespace DAO
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #pragma warning disable 1591
    /// <summary>
    /// Minimal DAO COM declarations. Only the members used are declared, and each keeps its DispId
    /// so late-bound calls reach the right entry. They carry no TypeIdentifier, so that QuadaRix
    /// (the Outlook contact export) can use them from this assembly.
    /// </summary>
    [Guid("00000071-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("TableDefs")]
    [ComImport]
    public interface Database : _DAO
    {
        /// <summary>
        /// DispId 0 makes TableDefs the default member, matching DefaultMember.
        /// </summary>
        [DispId(0)]
        TableDefs TableDefs
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610809358)]
        void Close();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610809383)]
        Recordset OpenRecordset([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] object Type, [Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Options, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object LockEdit);
    }

    [Guid("00000053-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface Fields : _DynaCollection
    {
        /// <summary>
        /// The indexer takes an object so a field can be addressed by name or by ordinal.
        /// </summary>
        [DispId(0)]
        Field this[[MarshalAs(UnmanagedType.Struct)] [In] object Item]
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [DefaultMember("Fields")]
    [Guid("00000031-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface Recordset : _DAO
    {
        [DispId(0)]
        Fields Fields
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(0)]
            get;
        }

        [DispId(132)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void AddNew();

        [DispId(133)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Close();

        /// <summary>
        /// Update defaults to UpdateType 1 and Force false; these values are passed to DAO when
        /// they are omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(168)]
        void Update([Optional] [In] [DefaultParameterValue(1)] int UpdateType, [Optional] [DefaultParameterValue(false)] [In] bool Force);
    }
    [Guid("0000000A-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface _DAO
    {
    }

    [Guid("000000A2-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface _DynaCollection
    {
    }

    [Guid("0000004B-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface TableDefs : _DynaCollection
    {
    }

    [Guid("0000000D-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface Workspaces
    {
    }

    [DefaultMember("Value")]
    [Guid("00000051-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface Field : _DAO
    {
        /// <summary>
        /// DispId 0 makes Value the default member, matching DefaultMember.
        /// </summary>
        [DispId(0)]
        object Value
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    [DefaultMember("Workspaces")]
    [Guid("00000021-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface _DBEngine : _DAO
    {
        [DispId(0)]
        Workspaces Workspaces
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Options, ReadOnly and Connect are optional VARIANTs and may be omitted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610809358)]
        Database OpenDatabase([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] object Options, [Optional] [In] [MarshalAs(UnmanagedType.Struct)] object ReadOnly, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Connect);
    }

    /// <summary>
    /// The creatable engine. new DBEngine() makes a DBEngineClass: on Windows the DAO COM class
    /// (CLSID 00000100-...), elsewhere the stand-in from stubs/DAO.
    /// </summary>
    [CoClass(typeof(DBEngineClass))]
    [Guid("00000021-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface DBEngine : _DBEngine
    {
    }

#if !ACCESS_STUB
    [Guid("00000100-0000-0010-8000-00AA006D2EA4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class DBEngineClass
    {
    }
#endif

    public enum UpdateTypeEnum
    {
        dbUpdateRegular = 1,
        dbUpdateBatch = 4,
        dbUpdateCurrentRecord = 2
    }
    #pragma warning restore 1591
}
