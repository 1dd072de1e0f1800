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
    /// so late-bound calls reach the right entry.
    /// </summary>
    [Guid("00000071-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("TableDefs")]
    [TypeIdentifier]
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

    [TypeIdentifier]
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
    [TypeIdentifier]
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
    #pragma warning restore 1591
}
