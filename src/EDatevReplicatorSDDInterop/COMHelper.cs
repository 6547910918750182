using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// Registers a class as a local server: the exe that holds it is started by COM, instead of the
    /// in-process server that regasm registers.
    /// </summary>
    internal static class COMHelper
    {
        public static void RegasmRegisterLocalServer(Type t)
        {
            string sClsid = t.GUID.ToString("B").ToUpperInvariant();
            string sProgId = Marshal.GenerateProgIdForType(t);
            using (RegistryKey keyClsid = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + sClsid))
            {
                keyClsid.DeleteSubKeyTree("InprocServer32", false);
                using (RegistryKey key = keyClsid.CreateSubKey("LocalServer32"))
                    key.SetValue("", t.Assembly.Location);
                using (RegistryKey key = keyClsid.CreateSubKey("ProgId"))
                    key.SetValue("", sProgId);
            }
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(sProgId + @"\CLSID"))
                key.SetValue("", sClsid);
        }

        public static void RegasmUnregisterLocalServer(Type t)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + t.GUID.ToString("B").ToUpperInvariant(), false);
            Registry.ClassesRoot.DeleteSubKeyTree(Marshal.GenerateProgIdForType(t), false);
        }
    }
}
