using System;

namespace EDatevReplicatorSDDInterop
{
    class EProgram 
    {
        static void Main(string[] args)
        {
            // This parameter-handling is normally done by ATL. Since we don't
            //  have access to that for implementing in C#, we do it here.

            string[] astrParameters = Environment.GetCommandLineArgs();

            // Only the first registration switch found is acted on, and the process then exits
            // without starting the server. The switch must match exactly, including case.
            foreach (string strParameter in astrParameters)
            {
                if (string.Compare(strParameter, "/regserver", false) == 0)
                {
                    // Make sure that we register for local (non-COM+) execution   
                    EDatevReplicatorSDDInterop.Register(typeof(EDatevReplicatorSDDInterop));
                    return;
                }

                if (string.Compare(strParameter, "/unregserver", false) == 0)
                {
                    // Make sure that we UNregister for local (non-COM+) execution   
                    EDatevReplicatorSDDInterop.Unregister(typeof(EDatevReplicatorSDDInterop));
                    return;
                }
            }                       

            // now start the .NET Comm Server
            ECOMServer.Instance.Run();
        }
    }
}
