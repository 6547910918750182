// Stand-in for the DATEV SDD client's interfaces (Datev.Sdd.Data.ClientInterfaces): only what the
// replicator calls. The real client talks to the DATEV master-data service; this one reads files
// (see ClientPlugIn.cs).
using System;
using System.IO;
using System.Xml;

namespace Datev.Sdd.Data.ClientInterfaces
{
    /// <summary>
    /// A read of the data objects of one element under one contract. The filter and the data
    /// environment travel with it; the stand-in does not evaluate DATEV's filter language.
    /// </summary>
    public class Request
    {
        public Request(string element, string contractId, string dataEnvironment, string filter)
        {
            Element = element;
            ContractId = contractId;
            DataEnvironment = dataEnvironment;
            Filter = filter;
        }

        public string Element { get; }
        public string ContractId { get; }
        public string DataEnvironment { get; }
        public string Filter { get; }
    }

    /// <summary>
    /// The answer to a Request: the XML text of the data objects, or no data.
    /// </summary>
    public class Response : IDisposable
    {
        public Response(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }

        public bool HasData
        {
            get { return Data != null; }
        }

        /// <summary>
        /// A reader over the data, or null when the response has none.
        /// </summary>
        public XmlReader CreateReader()
        {
            return HasData ? XmlReader.Create(new StringReader(Data)) : null;
        }

        public void Dispose()
        {
            Data = null;
        }
    }

    public interface IRequestHelper
    {
        Request CreateDataObjectCollectionAccessReadRequest(string element, string contractId, string dataEnvironment, string filter);
    }

    public interface IRequestHandler
    {
        Response Execute(Request request);
    }
}
