/*
 * Drives the server as a COM local server: registration through the exe's switches under mono,
 * activation through CoCreateInstance, the end of Run once its last object is collected, and the
 * naming of its log. Tests run one at a time, as they share the registry, the class registration
 * and DATEV_SDD_DATA.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using EICOMContactLib;
using Microsoft.Win32;
using Xunit;
using Server = EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ServerTests
{
    const string ClsidKey = @"CLSID\{676AF744-7D82-401B-95EA-4B33528552D4}";
    const string ProgId = "EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop";
    const uint CLSCTX_LOCAL_SERVER = 0x4;
    const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
    const int CLASS_E_NOAGGREGATION = unchecked((int)0x80040110);
    const int E_NOINTERFACE = unchecked((int)0x80004002);
    static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

    [DllImport("Ole32.dll")]
    static extern int CoCreateInstance(ref Guid rclsid, IntPtr pUnkOuter, uint dwClsContext, ref Guid riid, out IntPtr ppv);

    /// <summary>
    /// Runs the server exe under mono with one switch and requires it to exit with 0 within 60
    /// seconds.
    /// </summary>
    static void RunServerExe(string sSwitch)
    {
        string sExe = typeof(Server).Assembly.Location;
        using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + sExe + "\" " + sSwitch) { UseShellExecute = false }))
        {
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);
        }
    }

    [Fact]
    public void RegServer_ThenUnregServer()
    {
        // /regserver must write the assembly path as LocalServer32 and map the ProgId to the
        // CLSID; /unregserver must remove both keys entirely.
        RunServerExe("/regserver");
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ClsidKey + @"\LocalServer32"))
            Assert.Equal(typeof(Server).Assembly.Location, key.GetValue(""));
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ProgId + @"\CLSID"))
            Assert.Equal("{676AF744-7D82-401B-95EA-4B33528552D4}", key.GetValue(""));

        RunServerExe("/unregserver");
        Assert.Null(Registry.ClassesRoot.OpenSubKey(ClsidKey));
        Assert.Null(Registry.ClassesRoot.OpenSubKey(ProgId));
    }

    static int Create(IntPtr pUnkOuter, Guid iid, out IntPtr pUnknown)
    {
        Guid clsid = typeof(Server).GUID;
        return CoCreateInstance(ref clsid, pUnkOuter, CLSCTX_LOCAL_SERVER, ref iid, out pUnknown);
    }

    /// <summary>
    /// The client's part runs on a thread of its own: Mono scans stacks conservatively, and a stale
    /// reference on a living thread's stack could keep the object alive.
    /// </summary>
    static void UseServerAsClient(Thread serverThread)
    {
        IntPtr pUnknown;
        int hr;
        // Retries every 20 ms until the server thread has registered its factory; if that thread
        // ends first, the loop stops and the assertion fails on REGDB_E_CLASSNOTREG.
        while ((hr = Create(IntPtr.Zero, IID_IUnknown, out pUnknown)) == REGDB_E_CLASSNOTREG && serverThread.IsAlive)
            Thread.Sleep(20);
        Assert.Equal(0, hr);
        IContactSrv2 srv = Marshal.GetObjectForIUnknown(pUnknown) as IContactSrv2;
        // The runtime wrapper holds its own reference, so the raw one from CoCreateInstance is
        // released at once.
        Marshal.Release(pUnknown);
        Assert.NotNull(srv);

        // A non-null outer unknown asks for aggregation, which must be refused with a null result,
        // as must an interface ID the object lacks.
        Assert.Equal(CLASS_E_NOAGGREGATION, Create(pUnknown, IID_IUnknown, out pUnknown));
        Assert.Equal(IntPtr.Zero, pUnknown);
        Assert.Equal(E_NOINTERFACE, Create(IntPtr.Zero, Guid.NewGuid(), out pUnknown));
        Assert.Equal(IntPtr.Zero, pUnknown);
    }

    [Fact]
    public void Run_ServesTheClassUntilTheLastObjectIsReleased()
    {
        // Finalizes objects left by earlier tests before the server starts counting locks.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // As a background thread, it cannot keep the test process alive if the loop never ends.
        Thread serverThread = new Thread(() => typeof(Server).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
        serverThread.Start();
        Exception failure = null;
        // An assertion failing on the client thread is carried back here to fail the test.
        Thread clientThread = new Thread(() => { try { UseServerAsClient(serverThread); } catch (Exception ex) { failure = ex; } });
        clientThread.Start();
        clientThread.Join();
        Assert.Null(failure);
        // The client's reference is dropped but not yet collected, so the server still holds a
        // lock and keeps running.
        Assert.True(serverThread.IsAlive);

        // Collecting the wrapper releases the object. Its last Unlock posts WM_QUIT, Run revokes
        // the class and returns, and activation afterwards finds no class.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        Assert.True(serverThread.Join(10000));
        IntPtr pUnknown;
        Assert.Equal(REGDB_E_CLASSNOTREG, Create(IntPtr.Zero, IID_IUnknown, out pUnknown));
    }

    [Fact]
    public void SetNLogName_LogLandsUnderTheNewName()
    {
        // A fresh name per run, so a log left by an earlier run cannot satisfy the check.
        string sName = "SetNLogName-" + Guid.NewGuid().ToString("N");
        IContactSrv2 srv = new Server();

        srv.SetNLogName(sName);
        // The result of the open is not checked: only the log it writes under the new name
        // matters.
        srv.OpenSourceDatabase(Store.Defaults, "");

        string sLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", sName + ".log");
        Assert.True(File.Exists(sLog));
        Assert.Contains("EDatevReplicatorSDDInterop", File.ReadAllText(sLog));
    }
}
