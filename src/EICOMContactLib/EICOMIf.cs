/*
 * Declares the managed view of a native COM contact source: a result-code enum, the IContactSrv
 * and IContactSrv2 server interfaces, and IECOMContact for one contact record. Through these a
 * caller opens a source database, steps through its contacts with GetContactFirst and
 * GetContactNext or picks one with GetContactAt, and gets each contact back as an IECOMContact.
 * Contact fields are read or written as BSTR-marshalled string properties, or by key through
 * GetFieldValue and SetFieldValue. None of these types has a body or holds state of its own. Each
 * call is forwarded by the runtime to the COM object, so member order, DispIds and marshalling
 * attributes make up the whole contract.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Datev.Sdd.Data.ClientInterfaces;
using NLog;

namespace EICOMContactLib
{
    /// <summary>
    /// The Guid attribute gives this enum a fixed identity in COM type information. Its int values
    /// are what the server methods below hand back.
    /// </summary>
    [Guid("5428D110-9987-4CE8-B03A-8DBC3A91B29E")]
    public enum E_RESULT_CODES
    {
        /// <summary>
        /// Zero is the only success value declared; every other member is negative when read as an
        /// int.
        /// </summary>
        eOK = 0x0,
        /// <summary>
        /// A hex literal above int.MaxValue needs an unchecked cast to fit the enum's int base
        /// type, so 0x80004005 is stored as -2147467259.
        /// </summary>
        eFALSE = unchecked((int)0x80004005),
        /// <summary>
        /// 0xffffffff reinterpreted as a 32-bit int is -1.
        /// </summary>
        eFAILED = unchecked((int)0xffffffff),
        /// <summary>
        /// 0xfffffffe is -2, one below eFAILED.
        /// </summary>
        eWAITTIMEOUT = unchecked((int)0xfffffffe),
        /// <summary>
        /// 0xfffffffd is -3.
        /// </summary>
        eFILENOTEXISTS = unchecked((int)0xfffffffd),
        /// <summary>
        /// This name has the same value, -3, as eFILENOTEXISTS, so the two compare equal. A switch
        /// can list only one of them as a case label, and ToString on that value may return either
        /// name.
        /// </summary>
        eINDEXOUTOFRANGE = unchecked((int)0xfffffffd),
    }

    /// <summary>
    /// As a ComImport interface with no InterfaceType attribute, this is treated as dual. After the
    /// three IUnknown and four IDispatch slots, its seven methods take vtable slots 7 to 13 in the
    /// order declared. Reordering or inserting a member changes which native function each
    /// early-bound call reaches.
    /// </summary>
    [ComImport]
    [Guid("70A58638-AEF1-4570-9E05-7BF47773C6BA")]
    public interface IContactSrv
    {
        /// <summary>
        /// InternalCall with MethodCodeType.Runtime means the runtime's COM stub supplies the body.
        /// PreserveSig is not set, so the native HRESULT is checked and a failure surfaces as a
        /// COMException. The E_RESULT_CODES returned here is the native retval argument, not the
        /// HRESULT. Both strings go in as BSTRs allocated for the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020000)]
        E_RESULT_CODES OpenSourceDatabase([In][MarshalAs(UnmanagedType.BStr)] string sConfiguration, [In][MarshalAs(UnmanagedType.BStr)] string sExtra);

        /// <summary>
        /// Takes no arguments and holds slot 8. Late-bound callers reach it through DispId
        /// 0x60020001 instead of the vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020001)]
        E_RESULT_CODES CloseSourceDatabase();

        /// <summary>
        /// The contact comes back through an out parameter marshalled as a COM interface pointer,
        /// wrapped by the runtime as an IECOMContact. A failing HRESULT throws before the out value
        /// can be used.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020002)]
        E_RESULT_CODES GetContactFirst([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        /// <summary>
        /// Has the same shape as GetContactFirst and differs only in its DispId and its vtable
        /// slot, 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020003)]
        E_RESULT_CODES GetContactNext([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        /// <summary>
        /// nIndex is passed by value as a 32-bit int. [In] only restates the direction, which is
        /// already the default for a by-value int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020004)]
        E_RESULT_CODES GetContactAt([In] int nIndex, [MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        /// <summary>
        /// Returns void, so there is no retval and the text arrives through the out string. The
        /// marshaler copies the BSTR into a managed string and frees it. A failing HRESULT from
        /// this call is still raised as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020005)]
        void GetLastError([MarshalAs(UnmanagedType.BStr)] out string strError);

        /// <summary>
        /// MarshalAs IUnknown hands the native side a bare IUnknown pointer. For a managed object,
        /// that pointer belongs to the COM callable wrapper the runtime creates for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020006)]
        void RegisterProgressCallback([In][MarshalAs(UnmanagedType.IUnknown)] object pCallBack);
    }

    /// <summary>
    /// Extends IContactSrv in C#, but COM interop does not carry inherited members into a derived
    /// interface's vtable. Every base member is therefore declared again with new, in the same
    /// order, ahead of the one addition.
    /// </summary>
    [ComImport]
    [Guid("1624CB30-BA95-4377-AC17-F06499C3C63F")]
    public interface IContactSrv2 : IContactSrv
    {
        /// <summary>
        /// Each redeclared member must match its base twin in position, signature, marshalling and
        /// DispId. OpenSourceDatabase holds slot 7 and 0x60020000 here as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020000)]
        new E_RESULT_CODES OpenSourceDatabase([In][MarshalAs(UnmanagedType.BStr)] string sConfiguration, [In][MarshalAs(UnmanagedType.BStr)] string sExtra);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020001)]
        new E_RESULT_CODES CloseSourceDatabase();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020002)]
        new E_RESULT_CODES GetContactFirst([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        /// <summary>
        /// Kept between GetContactFirst and GetContactAt so that it still lands on slot 10, as in
        /// the base interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020003)]
        new E_RESULT_CODES GetContactNext([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020004)]
        new E_RESULT_CODES GetContactAt([In] int nIndex, [MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020005)]
        new void GetLastError([MarshalAs(UnmanagedType.BStr)] out string strError);

        /// <summary>
        /// RegisterProgressCallback stays at slot 13, the last of the repeated base members, just
        /// before the new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020006)]
        new void RegisterProgressCallback([In][MarshalAs(UnmanagedType.IUnknown)] object pCallBack);

        /// <summary>
        /// SetNLogName is the only member beyond IContactSrv and takes slot 14. Its DispId starts a
        /// new 0x6003 series instead of continuing at 0x60020007. The name is passed in as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60030000)]
        void SetNLogName([In][MarshalAs(UnmanagedType.BStr)] string sBaseName);
    }

    /// <summary>
    /// One contact as the directory reads it. The order of the members defines the vtable slots,
    /// as for the interfaces above.
    /// </summary>
    [ComImport]
    [Guid("EF5FD936-18DA-4449-8D2C-E3BD4B38029D")]
    public interface IECOMContact
    {
        /// <summary>
        /// Every property below follows one pattern: a BSTR getter and a BSTR setter, each with its
        /// own vtable slot, getter first. AssistantTelephoneNumber therefore fills slots 7 and 8
        /// and Body fills 9 and 10. In general, the property at zero-based position k fills 7 + 2k
        /// and 8 + 2k.
        /// </summary>
        [DispId(0x60020000)]
        string AssistantTelephoneNumber
        {
            // The returned BSTR is copied into a managed string and freed by the marshaler; a null
            // BSTR gives null.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            // The setter passes the managed string as a BSTR allocated for the duration of the
            // call; null is sent as a null BSTR.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// Body is typed as a string like every other property here, so its whole text crosses as a
        /// single BSTR in each direction.
        /// </summary>
        [DispId(0x60020001)]
        string Body
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// DispIds rise by one per property in declaration order, so this third property has
        /// 0x60020002. The business address is spread over five properties, City to Street, and
        /// reading all of it takes five separate calls.
        /// </summary>
        [DispId(0x60020002)]
        string BusinessAddressCity
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020003)]
        string BusinessAddressCountry
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020004)]
        string BusinessAddressPostalCode
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020005)]
        string BusinessAddressState
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020006)]
        string BusinessAddressStreet
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// Position k = 7 gives DispId 0x60020007 and slots 21 and 22.
        /// </summary>
        [DispId(0x60020007)]
        string CallbackTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020008)]
        string CarTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// Company is the tenth property, k = 9, so it fills slots 25 and 26.
        /// </summary>
        [DispId(0x60020009)]
        string Company
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// After 0x60020009 the ids continue in hex, so 0x6002000A is decimal offset 10 and k = 10
        /// gives slots 27 and 28.
        /// </summary>
        [DispId(0x6002000A)]
        string CompanyMainTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002000B)]
        string CtiServerUserName
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002000C)]
        string CustomerID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002000D)]
        string DatabaseName
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002000E)]
        string Department
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002000F)]
        string DirectWebLink
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// DisplayName sits at k = 16, which gives DispId 0x60020010 and slots 39 and 40.
        /// </summary>
        [DispId(0x60020010)]
        string DisplayName
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// The three e-mail addresses are separate properties, EMail, EMail2 and EMail3, with
        /// consecutive ids 0x60020011 to 0x60020013.
        /// </summary>
        [DispId(0x60020011)]
        string EMail
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020012)]
        string EMail2
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020013)]
        string EMail3
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// EntryID sits at k = 20 (0x14) and fills slots 47 and 48. EntryIDDB and EntryIDStore
        /// follow at 49 to 52.
        /// </summary>
        [DispId(0x60020014)]
        string EntryID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020015)]
        string EntryIDDB
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020016)]
        string EntryIDStore
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// Fax numbers come as two properties, FaxBusiness and FaxHome, at k = 23 and 24.
        /// </summary>
        [DispId(0x60020017)]
        string FaxBusiness
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020018)]
        string FaxHome
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020019)]
        string FirstName
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002001A)]
        string ISDNTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002001B)]
        string JobTitle
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002001C)]
        string LastName
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002001D)]
        string OfficeRoomNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// The other-address group starts here at k = 30 (0x1E). Like the business and private
        /// groups, it runs City, Country, PostalCode, State, Street.
        /// </summary>
        [DispId(0x6002001E)]
        string OtherAddressCity
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002001F)]
        string OtherAddressCountry
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020020)]
        string OtherAddressPostalCode
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020021)]
        string OtherAddressState
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020022)]
        string OtherAddressStreet
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020023)]
        string OtherTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020024)]
        string PagerTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// PhoneBusiness sits at k = 37 (0x25) and fills slots 81 and 82. The phone properties from
        /// here to PrimaryTelephoneNumber are each read with their own call.
        /// </summary>
        [DispId(0x60020025)]
        string PhoneBusiness
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020026)]
        string PhoneBusiness2
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020027)]
        string PhoneHome
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020028)]
        string PhoneHome2
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020029)]
        string PhoneMobile
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002002A)]
        string PrimaryTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// The private-address group uses the same five-field order as the business group, from k =
        /// 43 to 47.
        /// </summary>
        [DispId(0x6002002B)]
        string PrivateAddressCity
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002002C)]
        string PrivateAddressCountry
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002002D)]
        string PrivateAddressPostalCode
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002002E)]
        string PrivateAddressState
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x6002002F)]
        string PrivateAddressStreet
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020030)]
        string RadioTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// SIPAddress is one more BSTR property at k = 49 and is marshalled exactly like the
        /// telephone fields around it.
        /// </summary>
        [DispId(0x60020031)]
        string SIPAddress
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(0x60020032)]
        string TTYTTDTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// WebPageURL is the last of 52 properties, at k = 51 (0x33), and takes slots 109 and 110.
        /// </summary>
        [DispId(0x60020033)]
        string WebPageURL
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// The four methods continue the numbering at 0x60020034 and take slots 111 to 114.
        /// MarshalAs Struct returns a VARIANT, which the marshaler converts into the managed object
        /// that matches the variant's type, so the caller has to cast or test the result. The key
        /// goes in as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020034)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetBinaryFieldValue([In][MarshalAs(UnmanagedType.BStr)] string bstrKey);

        /// <summary>
        /// Reads one field by key as a BSTR, giving access to fields named only by a string rather
        /// than through one of the typed properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020035)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFieldValue([In][MarshalAs(UnmanagedType.BStr)] string bstrKey);

        /// <summary>
        /// The value is sent as a VARIANT built from the managed object's runtime type; a byte
        /// array, for example, travels as a SAFEARRAY of bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020036)]
        void SetBinaryFieldValue([In][MarshalAs(UnmanagedType.BStr)] string bstrKey, [In][MarshalAs(UnmanagedType.Struct)] object varValue);

        /// <summary>
        /// Last member, at slot 114. Any new member must be appended after it so that the 56
        /// existing members keep the slots the native object expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020037)]
        void SetFieldValue([In][MarshalAs(UnmanagedType.BStr)] string bstrKey, [In][MarshalAs(UnmanagedType.BStr)] string bstrValue);
    }
}
