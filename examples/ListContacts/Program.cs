// The COM client's part, as the telephony directory's replicator plays it: starts the server as
// COM does, activates EDatevReplicatorSDDInterop, lists the contacts and lets the object go.
// Arguments: [configuration XML] [filter], both empty by default.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using EICOMContactLib;
using Server = EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop;

namespace ListContacts
{
    static class Program
    {
        const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
        const uint CLSCTX_LOCAL_SERVER = 0x4;

        static readonly string[] Fields =
        {
            "EntryIDStore", "EntryID", "DisplayName", "FirstName", "LastName", "Company",
            "BusinessAddressStreet", "BusinessAddressPostalCode", "BusinessAddressCity",
            "PhoneBusiness", "PrimaryTelephoneNumber", "PhoneMobile", "EMail", "FaxBusiness", "WebPageURL",
        };

        [DllImport("Ole32.dll")]
        static extern int CoCreateInstance(ref Guid rclsid, IntPtr pUnkOuter, uint dwClsContext, ref Guid riid, out IntPtr ppv);

        static int Main(string[] args)
        {
            // COM starts the server's exe, which registers its class factory and waits for clients.
            Thread serverThread = new Thread(() => typeof(Server).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
            serverThread.Start();

            // The client works on a thread of its own: Mono scans stacks conservatively, and a stale
            // reference left on a living thread's stack could keep the object alive.
            int rc = 1;
            Thread clientThread = new Thread(() => rc = ListContacts(serverThread, args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : ""));
            clientThread.Start();
            clientThread.Join();

            // The object is let go: once it is collected, its lock is given back and the server ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            serverThread.Join();
            return rc;
        }

        static int ListContacts(Thread serverThread, string sConfiguration, string sFilter)
        {
            IContactSrv2 srv = Activate(serverThread);
            srv.SetNLogName("ListContacts");
            if (!Succeeded(srv, "OpenSourceDatabase", srv.OpenSourceDatabase(sConfiguration, sFilter)))
                return 1;
            IECOMContact contact;
            if (!Succeeded(srv, "GetContactFirst", srv.GetContactFirst(out contact)))
                return 1;
            while (contact != null)
            {
                foreach (string sField in Fields)
                    Console.WriteLine("{0,-27}{1}", sField, typeof(IECOMContact).GetProperty(sField).GetValue(contact));
                Console.WriteLine();
                if (!Succeeded(srv, "GetContactNext", srv.GetContactNext(out contact)))
                    return 1;
            }
            return Succeeded(srv, "CloseSourceDatabase", srv.CloseSourceDatabase()) ? 0 : 1;
        }

        /// <summary>
        /// Creates the object as a COM client does, once the server has registered its class.
        /// </summary>
        static IContactSrv2 Activate(Thread serverThread)
        {
            Guid clsid = typeof(Server).GUID;
            Guid iidUnknown = new Guid("00000000-0000-0000-C000-000000000046");
            IntPtr pUnknown;
            int hr;
            while ((hr = CoCreateInstance(ref clsid, IntPtr.Zero, CLSCTX_LOCAL_SERVER, ref iidUnknown, out pUnknown)) == REGDB_E_CLASSNOTREG
                   && serverThread.IsAlive)
                Thread.Sleep(50);
            Marshal.ThrowExceptionForHR(hr);
            try
            {
                return (IContactSrv2)Marshal.GetObjectForIUnknown(pUnknown);
            }
            finally
            {
                Marshal.Release(pUnknown);
            }
        }

        static bool Succeeded(IContactSrv2 srv, string sCall, E_RESULT_CODES code)
        {
            if (code == E_RESULT_CODES.eOK)
                return true;
            string sError;
            srv.GetLastError(out sError);
            Console.WriteLine("{0}: {1}", sCall, code);
            Console.WriteLine(sError);
            return false;
        }
    }
}
