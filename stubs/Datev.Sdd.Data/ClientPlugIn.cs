// Stand-in for the DATEV SDD client plug-in (Datev.Sdd.Data.ClientPlugIn): serves the master-data
// store from files. The folder is named by the environment variable DATEV_SDD_DATA, else it is the
// folder "sdd" beside this assembly; a read of element E under contract C answers the text of
// <folder>/<C>/<E>.xml, and a response without data where there is no such file.
using System;
using System.IO;
using Datev.Sdd.Data.ClientInterfaces;

namespace Datev.Sdd.Data.ClientPlugIn
{
    public sealed class Proxy
    {
        private static readonly Proxy _instance = new Proxy();

        private Proxy()
        {
            RequestHelper = new FileRequestHelper();
            RequestHandler = new FileRequestHandler();
        }

        public static Proxy Instance
        {
            get { return _instance; }
        }

        public IRequestHelper RequestHelper { get; }
        public IRequestHandler RequestHandler { get; }

        private sealed class FileRequestHelper : IRequestHelper
        {
            public Request CreateDataObjectCollectionAccessReadRequest(string element, string contractId, string dataEnvironment, string filter)
            {
                return new Request(element, contractId, dataEnvironment, filter);
            }
        }

        private sealed class FileRequestHandler : IRequestHandler
        {
            public Response Execute(Request request)
            {
                string sFolder = Environment.GetEnvironmentVariable("DATEV_SDD_DATA");
                if (string.IsNullOrEmpty(sFolder))
                    sFolder = Path.Combine(Path.GetDirectoryName(typeof(Proxy).Assembly.Location), "sdd");
                string sFile = Path.Combine(sFolder, request.ContractId, request.Element + ".xml");
                return new Response(File.Exists(sFile) ? File.ReadAllText(sFile) : null);
            }
        }
    }
}
