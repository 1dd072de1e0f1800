namespace JRO
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #pragma warning disable 1591
    /// <summary>
    /// Minimal JRO (Jet and Replication Objects 2.6) COM declarations. Only CompactDatabase is
    /// declared; it is the first entry of IJetEngine after IDispatch, so its place and DispId match.
    /// </summary>
    [TypeIdentifier]
    [Guid("9F63D980-FF25-11D1-BB6F-00C04FAE22DA")]
    [ComImport]
    public interface IJetEngine
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743808)]
        void CompactDatabase([In] [MarshalAs(UnmanagedType.BStr)] string SourceConnection, [In] [MarshalAs(UnmanagedType.BStr)] string Destconnection);
    }

    /// <summary>
    /// The creatable engine. new JetEngine() makes a JetEngineClass: on Windows the JRO COM class
    /// (CLSID DE88C160-...), elsewhere the stand-in from stubs/JRO.
    /// </summary>
    [CoClass(typeof(JetEngineClass))]
    [Guid("9F63D980-FF25-11D1-BB6F-00C04FAE22DA")]
    [ComImport]
    public interface JetEngine : IJetEngine
    {
    }

#if !ACCESS_STUB
    [Guid("DE88C160-FF2C-11D1-BB6F-00C04FAE22DA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class JetEngineClass
    {
    }
#endif
    #pragma warning restore 1591
}
