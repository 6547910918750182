/*
 * Loads the client list (Mandanten) from SDD through the client plug-in proxy and then maps a
 * client Guid to its number. OpenMandanten must return 0 before GetMandant is called, because
 * GetMandant reads the collection that only a successful load assigns.
 */
using System;
using Datev.Sdd.Data.ClientInterfaces;

namespace EDatevReplicatorSDDInterop
{
    class EMandanten
    {
        private const string elementNameDefault = "Mandant";
        private const string filterExpressionDefault = @"
                <FilterExpression>  
                    <ShowColumns list=""@ID,Nummer""/>
                </FilterExpression>";

        private EDatevSDDSerializer.BrowseMandantCollection m_BrowseMandanten;

        /// <summary>
        /// Returns the client's Nummer as a string, or null when GetByID finds no client with that
        /// Guid.
        /// </summary>
        public string GetMandant(Guid guid)
        {
            EDatevSDDSerializer.BrowseMandant m = m_BrowseMandanten.GetByID(guid);
            if (m != null)
                return m.Nummer.ToString();
            return (null);    
        }

        /// <summary>
        /// Returns 0 when the response has data and the collection was stored, 1 when there is no
        /// data, and -1 on any exception. A null argument throws on Length and therefore also ends
        /// in -1.
        /// </summary>
        public int OpenMandanten(string bstrElementName, string bstrFilterExpression)
        { 
            try
            {
                string elementName;
                // An empty element name or filter falls back to the defaults; the default filter
                // asks only for the ID and Nummer columns.
                if (bstrElementName.Length > 0)
                    elementName = bstrElementName;
                else
                    elementName = elementNameDefault;

                string filterExpression;
                if (bstrFilterExpression.Length > 0)
                    filterExpression = bstrFilterExpression;
                else
                    filterExpression = filterExpressionDefault;

                IRequestHelper rhlp = Datev.Sdd.Data.ClientPlugIn.Proxy.Instance.RequestHelper;
                IRequestHandler rh = Datev.Sdd.Data.ClientPlugIn.Proxy.Instance.RequestHandler;

                Datev.Sdd.Data.ClientInterfaces.Request request = rhlp.CreateDataObjectCollectionAccessReadRequest(elementName, "Datev.Sdd.Contract.Browse.1.2", "Datev.DataEnvironment.Default", filterExpression );
                // The using block disposes the response on every path, including the early return.
                using (Datev.Sdd.Data.ClientInterfaces.Response response = rh.Execute(request))
                {
                    if (response.HasData == true)
                    {
                        System.Diagnostics.Trace.WriteLine("Response has data");

                        EDatevSDDSerializer.Browse bro = response.Get<EDatevSDDSerializer.Browse>();

                        m_BrowseMandanten = bro.Mandanten;
                        return 0;
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Response has no data");
                    }
                }
                return 1;
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
            return -1;
        }
    }
}
