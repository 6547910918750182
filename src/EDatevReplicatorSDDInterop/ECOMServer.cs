using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// The out-of-process COM server: Run registers the class factory of EDatevReplicatorSDDInterop
    /// and runs the message loop until the last object has given back its lock.
    /// </summary>
    internal sealed class ECOMServer
    {
        private const uint WM_QUIT = 0x0012;

        private static readonly ECOMServer _instance = new ECOMServer();

        private int _nLockCount;
        // The thread running the message loop, 0 while none runs: Unlock only posts to a loop.
        private uint _nLoopThreadId;

        [DllImport("Ole32.dll")]
        private static extern int CoRegisterClassObject(ref Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] object pUnk, CLSCTX dwClsContext, REGCLS flags, out uint lpdwRegister);

        [DllImport("Ole32.dll")]
        private static extern int CoResumeClassObjects();

        [DllImport("Ole32.dll")]
        private static extern int CoRevokeClassObject(uint dwRegister);

        [DllImport("User32.dll")]
        private static extern int GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("User32.dll")]
        private static extern bool TranslateMessage([In] ref MSG lpMsg);

        [DllImport("User32.dll")]
        private static extern IntPtr DispatchMessage([In] ref MSG lpMsg);

        [DllImport("User32.dll")]
        private static extern bool PostThreadMessage(uint idThread, uint Msg, UIntPtr wParam, IntPtr lParam);

        // Named without ".dll": Mono's own configuration maps kernel32.dll into its runtime, which
        // has no GetCurrentThreadId.
        [DllImport("Kernel32")]
        private static extern uint GetCurrentThreadId();

        private ECOMServer()
        {
        }

        public static ECOMServer Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Serves the class until WM_QUIT reaches this thread's queue, then revokes the class object.
        /// </summary>
        public void Run()
        {
            Guid clsid = new Guid(EDatevReplicatorSDDInterop.ClassId);
            uint nCookie;
            _nLoopThreadId = GetCurrentThreadId();
            int hr = CoRegisterClassObject(ref clsid, new EDatevReplicatorSDDInteropClassFactory(), CLSCTX.LOCAL_SERVER, REGCLS.MULTIPLEUSE | REGCLS.SUSPENDED, out nCookie);
            if (hr != 0)
            {
                _nLoopThreadId = 0;
                Marshal.ThrowExceptionForHR(hr);
            }
            try
            {
                CoResumeClassObjects();
                MSG msg;
                while (GetMessage(out msg, IntPtr.Zero, 0, 0) > 0)
                {
                    TranslateMessage(ref msg);
                    DispatchMessage(ref msg);
                }
            }
            finally
            {
                CoRevokeClassObject(nCookie);
                _nLoopThreadId = 0;
            }
        }

        public void Lock()
        {
            Interlocked.Increment(ref _nLockCount);
        }

        /// <summary>
        /// The last lock given back ends the message loop, if one runs.
        /// </summary>
        public void Unlock()
        {
            if (Interlocked.Decrement(ref _nLockCount) == 0 && _nLoopThreadId != 0)
                PostThreadMessage(_nLoopThreadId, WM_QUIT, UIntPtr.Zero, IntPtr.Zero);
        }
    }
}
