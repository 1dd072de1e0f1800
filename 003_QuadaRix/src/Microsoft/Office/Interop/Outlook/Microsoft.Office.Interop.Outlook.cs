/*
 * Declares a few Outlook COM interfaces for reading contacts. Application leads to the session's
 * NameSpace, and MAPIFolder gives an Items collection that can be counted and indexed. Each item
 * can be cast to ContactItem to read name, company, phone, address and three e-mail fields. The
 * interfaces carry Outlook's GUIDs and are marked TypeIdentifier so they stand for Outlook's own
 * types.
 */
namespace Microsoft.Office.Interop.Outlook {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [ComImport, Guid("00063006-0000-0000-C000-000000000046"), TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface MAPIFolder {
    /// <summary>
    /// Items is the folder's only declared member, so counting and indexing go through the Items
    /// interface.
    /// </summary>
    [DispId(12544)]
    Items Items { [MethodImpl(MethodImplOptions.InternalCall), DispId(12544)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  /// <summary>
  /// Like every Outlook declaration here, only the members used are declared, so they are reached
  /// through IDispatch by their DispIds and not by their place in the interface.
  /// </summary>
  [ComImport, Guid("00063001-0000-0000-C000-000000000046"), TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface Application {
    /// <summary>
    /// Session is the step from an Outlook Application to its NameSpace.
    /// </summary>
    [DispId(61451)]
    NameSpace Session { [MethodImpl(MethodImplOptions.InternalCall), DispId(61451)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  /// <summary>
  /// NameSpace adds no members of its own; whatever is called on it comes from the interface it
  /// inherits.
  /// </summary>
  [ComImport, Guid("00063002-0000-0000-C000-000000000046"), TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface NameSpace : _NameSpace {
  }

  public enum OlDefaultFolders {
    /// <summary>
    /// Only the contacts entry is kept, and its value must stay equal to Outlook's own enumeration
    /// value.
    /// </summary>
    olFolderContacts = 10
  }

  /// <summary>
  /// Outlook item collections are 1-based.
  /// </summary>
  [ComImport, Guid("00063041-0000-0000-C000-000000000046"), TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface Items {
    [DispId(80)]
    int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(80)] get; }
    /// <summary>
    /// The index is a VARIANT holding a number from 1 to Count. The result is a plain IDispatch
    /// object that has to be cast to ContactItem, and that cast fails for an item that is not a
    /// contact.
    /// </summary>
    [DispId(81)]
    object this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(81)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
  }

  [ComImport, Guid("00063021-0000-0000-C000-000000000046"), TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface ContactItem {
    /// <summary>
    /// Each e-mail slot is a separate property, so reading all addresses of a contact takes three
    /// calls.
    /// </summary>
    [DispId(32899)]
    string Email1Address { [MethodImpl(MethodImplOptions.InternalCall), DispId(32899)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(32915)]
    string Email2Address { [MethodImpl(MethodImplOptions.InternalCall), DispId(32915)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(32931)]
    string Email3Address { [MethodImpl(MethodImplOptions.InternalCall), DispId(32931)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    /// <summary>
    /// Home and business values are separate property sets, each split into phone, postal code,
    /// city and street.
    /// </summary>
    [DispId(14857)]
    string HomeTelephoneNumber { [MethodImpl(MethodImplOptions.InternalCall), DispId(14857)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14938)]
    string HomeAddressPostalCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(14938)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14937)]
    string HomeAddressCity { [MethodImpl(MethodImplOptions.InternalCall), DispId(14937)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14941)]
    string HomeAddressStreet { [MethodImpl(MethodImplOptions.InternalCall), DispId(14941)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14856)]
    string BusinessTelephoneNumber { [MethodImpl(MethodImplOptions.InternalCall), DispId(14856)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(32840)]
    string BusinessAddressPostalCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(32840)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(32838)]
    string BusinessAddressCity { [MethodImpl(MethodImplOptions.InternalCall), DispId(32838)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(32837)]
    string BusinessAddressStreet { [MethodImpl(MethodImplOptions.InternalCall), DispId(32837)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14870)]
    string CompanyName { [MethodImpl(MethodImplOptions.InternalCall), DispId(14870)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    /// <summary>
    /// First, middle and last name are read separately; no full-name property is declared.
    /// </summary>
    [DispId(14854)]
    string FirstName { [MethodImpl(MethodImplOptions.InternalCall), DispId(14854)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14916)]
    string MiddleName { [MethodImpl(MethodImplOptions.InternalCall), DispId(14916)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(14865)]
    string LastName { [MethodImpl(MethodImplOptions.InternalCall), DispId(14865)] [return: MarshalAs(UnmanagedType.BStr)] get; }
  }
}
