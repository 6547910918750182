using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Datev.Sdd.Data.ClientInterfaces;
using NLog;

namespace EICOMContactLib
{
    [Guid("5428D110-9987-4CE8-B03A-8DBC3A91B29E")]
    [TypeIdentifier("830A4A89-816B-42B4-AA83-7E6ED62A2C02", "EICOMContactLib.E_RESULT_CODES")]
    public enum E_RESULT_CODES
    {
        eOK = 0x0,
        /// <summary>
        /// eFALSE holds the HRESULT value 0x80004005, not S_FALSE, so it does not mean "false".
        /// </summary>
        eFALSE = unchecked((int)0x80004005),
        eFAILED = unchecked((int)0xffffffff),
        eWAITTIMEOUT = unchecked((int)0xfffffffe),
        eFILENOTEXISTS = unchecked((int)0xfffffffd),
        /// <summary>
        /// eFILENOTEXISTS and eINDEXOUTOFRANGE share one value, so a returned code cannot tell them
        /// apart.
        /// </summary>
        eINDEXOUTOFRANGE = unchecked((int)0xfffffffd),
    }

    /// <summary>
    /// The GUID, DispIds and method order must match the registered COM type; changing any of them
    /// breaks the binding.
    /// </summary>
    [ComImport]
    [Guid("70A58638-AEF1-4570-9E05-7BF47773C6BA")]
    [TypeIdentifier]
    public interface IContactSrv
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020000)]
        E_RESULT_CODES OpenSourceDatabase([In][MarshalAs(UnmanagedType.BStr)] string sConfiguration, [In][MarshalAs(UnmanagedType.BStr)] string sExtra);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020001)]
        E_RESULT_CODES CloseSourceDatabase();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020002)]
        E_RESULT_CODES GetContactFirst([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020003)]
        E_RESULT_CODES GetContactNext([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020004)]
        E_RESULT_CODES GetContactAt([In] int nIndex, [MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020005)]
        void GetLastError([MarshalAs(UnmanagedType.BStr)] out string strError);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020006)]
        void RegisterProgressCallback([In][MarshalAs(UnmanagedType.IUnknown)] object pCallBack);
    }

    /// <summary>
    /// Inherited members are declared again with new because COM interop needs the whole vtable, in
    /// order, on every interface.
    /// </summary>
    [ComImport]
    [Guid("1624CB30-BA95-4377-AC17-F06499C3C63F")]
    [TypeIdentifier]
    public interface IContactSrv2 : IContactSrv
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020000)]
        new E_RESULT_CODES OpenSourceDatabase([In][MarshalAs(UnmanagedType.BStr)] string sConfiguration, [In][MarshalAs(UnmanagedType.BStr)] string sExtra);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020001)]
        new E_RESULT_CODES CloseSourceDatabase();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020002)]
        new E_RESULT_CODES GetContactFirst([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020003)]
        new E_RESULT_CODES GetContactNext([MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020004)]
        new E_RESULT_CODES GetContactAt([In] int nIndex, [MarshalAs(UnmanagedType.Interface)] out IECOMContact ppContact);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020005)]
        new void GetLastError([MarshalAs(UnmanagedType.BStr)] out string strError);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020006)]
        new void RegisterProgressCallback([In][MarshalAs(UnmanagedType.IUnknown)] object pCallBack);

        /// <summary>
        /// The new member sits after all inherited slots, so IContactSrv callers keep their layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60030000)]
        void SetNLogName([In][MarshalAs(UnmanagedType.BStr)] string sBaseName);
    }
}
