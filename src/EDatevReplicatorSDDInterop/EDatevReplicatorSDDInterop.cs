/*
 * Out-of-process COM server object that exposes DATEV contact records to a contact-replication
 * client. The client calls OpenSourceDatabase with configuration XML and a filter. That call sets
 * the global option flags and initializes the data source map. The client then walks contacts with
 * GetContactFirst and GetContactNext, or jumps with GetContactAt, and finally calls
 * CloseSourceDatabase to reset the map. The contact methods catch their own failures, log them,
 * store the text for GetLastError and return eFALSE. The class factory builds instances, and the
 * reference-counted base keeps the server process locked while instances exist.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Diagnostics;
using System.Threading;
using System.IO;
using NLog;
using EICOMContactLib;

namespace EDatevReplicatorSDDInterop
{
    [ComVisible(true)]
    [Guid("676AF744-7D82-401b-95EA-4B33528552D4")]
    [ProgId("EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop")]
    public partial class EDatevReplicatorSDDInterop : ReferenceCountedObject, IContactSrv2, IContactSrv
    {
        // These are the associated GUIDs for these interfaces and class...
        //  They MUST MATCH exactly with those in the corresponding IDL file.

        internal const string ClassId   = "676AF744-7D82-401b-95EA-4B33528552D4";
        internal const string ProgId    = "EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop";
        const int S_OK = 0x00;            // found
        const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>
        /// Static, so every instance writes through the same logger.
        /// </summary>
        private static Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Text of the last caught exception, read by GetLastError. GetContactNext and
        /// OpenSourceDatabasePrivate clear it on success, but GetContactFirst and GetContactAt
        /// leave an earlier error in place.
        /// </summary>
        private string m_strError;

        /// <summary>
        /// Created in the constructor. Every contact lookup goes through its current position, so
        /// GetContactAt and GetContactNext affect each other.
        /// </summary>
        private EDataSourceMap _DataSourceMap;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            try
            {
                COMHelper.RegasmRegisterLocalServer(t);
            }
            catch (Exception ex)
            {
                // Writing the message to the console shows the cause when registration runs from
                // the command line, before the exception is passed on.
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComUnregisterFunction]
        public static void Unregister(Type t)
        {
            try
            {
                COMHelper.RegasmUnregisterLocalServer(t);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Must be Public! Because CreateInstance needs it in order to return an Interface Ptr.
        /// </summary>
        public EDatevReplicatorSDDInterop()
        {
            _DataSourceMap = new EDataSourceMap();
        }

        /// <summary>
        /// Checks whether the contact's store matches the form of its EntryID. If the first 36
        /// characters parse as a GUID, the contact belongs in the Adressaten store; otherwise it
        /// belongs in the Institutionen store. A mismatch logs the contact and dumps the current
        /// data source's response. For example, EntryID "12345" is shorter than 36 characters, so
        /// Substring throws and the Institutionen rule applies. A null EntryID takes the same path.
        /// </summary>
        private void DumpContact(bool bFirst, IECOMContact ppContact)
        {
            if (ppContact != null)
            {
                bool dump = false;
                try
                {
                    System.Guid.Parse(ppContact.EntryID.Substring(0, 36));
                    if (ppContact.EntryIDStore != EGlobals.DATEV_ADRESSATEN)
                        dump = true;
                }
                catch (Exception)
                {
                    if (ppContact.EntryIDStore != EGlobals.DATEV_INSTITUTIONEN)
                        dump = true;
                }
                if (dump)
                {
                    _Logger.Error("FAILED: {0} {1} {2} ({3})", ppContact.EntryIDStore, ppContact.EntryID, ppContact.DisplayName, bFirst);
                    _DataSourceMap.GetCurrentDataSource().DumpResponse();
                }
            }
        }

        public void SetNLogName(string sBaseName)
        {
            try
            {
                // Unlike the contact methods, this method logs errors and rethrows them to the COM
                // caller instead of returning a result code.
                NLogExt.SetLogfileName("${var:DATEVSDD}", sBaseName);
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
                throw ex;
            }
        }

        public void GetLastError(out string strError)
        {
            strError = m_strError;
        }

        /// <summary>
        /// Progress callbacks are accepted and ignored.
        /// </summary>
        public void RegisterProgressCallback(object pCallBack)
        {
        }


        #region ---------------- IECOMContact members  ------------------------------------------

        /// <summary>  IECOMContactServer.OpenSourceDatabase: Logs on to the Contact Source Server and opens the database if it is not already open.. </summary>
        public E_RESULT_CODES OpenSourceDatabase(string bstrConfiguration, string bstrFilterExpression)
        {
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            _Logger.Info("{0} {1} {2}", myFileVersionInfo.FileVersion, myFileVersionInfo.InternalName, myFileVersionInfo.FileName);

            E_RESULT_CODES code;
            // The message filter is active only while parsing and opening, and it is revoked even
            // when parsing throws. Exceptions from ParseInputParameters, such as one from a null
            // configuration, are not caught here and reach the caller.
            MessageFilter.Register();
            try
            {
                ParseInputParameters(bstrConfiguration, bstrFilterExpression);
                code = OpenSourceDatabasePrivate();
            }
            finally
            {
                MessageFilter.Revoke();
            }
            return code;
        }

        /// <summary>  IECOMContactServer.CloseSourceDatabase: Releases the current contact source database so that contact processing from the current source is complete.. </summary>
        public E_RESULT_CODES CloseSourceDatabase()
        {
            // The map instance is kept, so a later OpenSourceDatabase can initialize it again.
            if (this._DataSourceMap != null)
                this._DataSourceMap.Reset();
            return E_RESULT_CODES.eOK;
        }

        /// <summary>  ICOMContactServer.GetContactFirst: Retrieves the first contact in the source database. </summary>
        public E_RESULT_CODES GetContactFirst(out IECOMContact ppContact)
        {
            ppContact = null;
            try
            {
                // Returns eOK even when no contact comes back, so the caller must test ppContact
                // for null.
                ppContact = _DataSourceMap.GetFirst();
                DumpContact(true, ppContact);
                return E_RESULT_CODES.eOK;
            }
            catch (Exception ex)
            {
                ppContact = null;
                m_strError = ex.ToString();
                _Logger.Error(ex);
            }
            return E_RESULT_CODES.eFALSE;
        }

        /// <summary>  ICOMContactServer.GetContactNext: Retrieves the next item in the source database. </summary>
        public E_RESULT_CODES GetContactNext(out IECOMContact ppContact)
        {
            ppContact = null;
            try
            {
                ppContact = _DataSourceMap.GetNext();
                DumpContact(false, ppContact);
                m_strError = String.Empty;
                return E_RESULT_CODES.eOK;
            }
            catch (Exception ex)
            {
                ppContact = null;
                m_strError = ex.ToString();
                _Logger.Error(ex);
            }
            return E_RESULT_CODES.eFALSE;
        }

        /// <summary>  ICOMContactServer.GetContactAt: Retrieves the contact at position nIndex (0-based) of the walk that GetContactFirst and GetContactNext make. </summary>
        public E_RESULT_CODES GetContactAt(int nIndex, out IECOMContact ppContact)
        {
            ppContact = null;
            try
            {
                // Restarts at the first contact and steps forward nIndex times, so each call costs
                // nIndex + 1 lookups. Afterwards the map sits on that contact, and a following
                // GetContactNext continues from there. For example, nIndex 2 means GetFirst
                // followed by GetNext twice. A negative index, or running out of contacts, returns
                // eINDEXOUTOFRANGE. Unlike First and Next, this path does no DumpContact check.
                IECOMContact contact = nIndex < 0 ? null : _DataSourceMap.GetFirst();
                for (int i = 0; i < nIndex && contact != null; i++)
                    contact = _DataSourceMap.GetNext();
                if (contact == null)
                    return E_RESULT_CODES.eINDEXOUTOFRANGE;
                ppContact = contact;
                return E_RESULT_CODES.eOK;
            }
            catch (Exception ex)
            {
                ppContact = null;
                m_strError = ex.ToString();
                _Logger.Error(ex);
            }
            return E_RESULT_CODES.eFALSE;
        }

        #endregion


        #region ------------------- implementation details ------------------------------

        private E_RESULT_CODES OpenSourceDatabasePrivate()
        {
            try
            {
                // A failed Init is only logged and the method still returns eOK. Only an exception
                // produces eFALSE.
                if (_DataSourceMap.Init())
                    _Logger.Info("ContactSourceHash successfully initialized.");
                else _Logger.Error("ContactSourceHash failed to initialize.");
                m_strError = String.Empty;
                return E_RESULT_CODES.eOK;
            }
            catch (Exception ex)
            {
                m_strError = ex.ToString();
                _Logger.Error(ex);
            }
            return E_RESULT_CODES.eFALSE;
        }

        #endregion


        #region ------------------- configuration ------------------------------

        /// <summary>
        /// Stores the filter and reads both option flags from the configuration XML. An empty
        /// configuration leaves both flags at their current values. A null string throws, because
        /// Length is read without a check.
        /// </summary>
        private void ParseInputParameters(string bstrConfiguration, string bstrFilterExpression)
        {
            // The filter is stored before the XML is read, so it stays set even if the
            // configuration is malformed.
            EGlobals.sFilterExpression = bstrFilterExpression;

            if (bstrConfiguration.Length > 0)
            {
                // Every element in the document is scanned. A configuration without either option
                // element leaves both static flags as an earlier open left them.
                using (XmlReader reader = XmlReader.Create(new StringReader(bstrConfiguration)))
                    while (reader.Read())
                    {
                        /* relevant part of this structure is:
                            |
                        <root>
                            |
                            |
                        	<XMLData>
                        	            |
                        		        |
                        								<Configuration>
                        												    |
                        													|
                                                                            <Row>
                                                                                            |
                                                                                            |               <CommunicationDetailsAsDisplayName enabled="true" />
                                                                                            |               <CommunicationDetailsUseStdGl enabled="true" />
                                                                            </Row>
                        								</Configuration>
                        	</XMLData>
                        </root>
                        */

                        if (reader.Name == "CommunicationDetailsAsDisplayName")
                        // <CommunicationDetailsAsDisplayName enabled="true" />
                        {
                            // found configuration: enabled="false" or
                            if (reader.MoveToAttribute("enabled"))
                            {
                                /* hier werden automatisch die Groß-/Kleinschreibung mit einberechnet */
                                EGlobals.gbCommunicationDetailsAsDisplayName = reader.Value.ToLower().CompareTo("false") == 0 ? false : true;
                            }
                            else
                            {
                                // found configuration: false or 0

                                string strValue = reader.ReadString();

                                // The element-text form can only switch the flag off: "0" or
                                // any-case "false" does so, while "1", "true" or empty text leaves
                                // it unchanged. In the attribute form, any value other than
                                // any-case "false" turns it on, so enabled="0" sets it to true.
                                if (strValue == "0" || strValue.ToLower() == "false")
                                {
                                    EGlobals.gbCommunicationDetailsAsDisplayName = false;
                                }
                            }
                        }

                        // Parsed by the same rules as the display-name option, with the same
                        // attribute and element-text behaviour.
                        if (reader.Name == "CommunicationDetailsUseStdGl")
                        // <CommunicationDetailsUseStdGl enabled="true" />
                        {
                            // found configuration: enabled="false" or
                            if (reader.MoveToAttribute("enabled"))
                            {
                                /* hier werden automatisch die Groß-/Kleinschreibung mit einberechnet */
                                EGlobals.gbCommunicationDetailsUseStdGl = reader.Value.ToLower().CompareTo("false") == 0 ? false : true;
                            }
                            else
                            {
                                // found configuration: false or 0

                                string strValue = reader.ReadString();

                                if (strValue == "0" || strValue.ToLower() == "false")
                                {
                                    EGlobals.gbCommunicationDetailsUseStdGl = false;
                                }
                            }
                        }
                    }
            }
        }


        #endregion
    }

    /// <summary>
    /// The constructor locks the server singleton and the finalizer unlocks it. The count therefore
    /// drops when the garbage collector finalizes an instance, not when COM releases its last
    /// reference.
    /// </summary>
    [ComVisible(false)]
    public class ReferenceCountedObject
    {
        public ReferenceCountedObject()
        {
            ECOMServer.Instance.Lock ();
        }
        
        ~ReferenceCountedObject()
        {
            ECOMServer.Instance.Unlock();
        }
    }

    class EDatevReplicatorSDDInteropClassFactory : IClassFactory
    {
        const int S_OK = 0x00;
        const int CLASS_E_NOAGGREGATION = unchecked((int)0x80040110);
        const int E_NOINTERFACE = unchecked((int)0x80004002);

        /// <summary>
        /// Aggregation is refused. For the class ID, IDispatch or IUnknown, a new object is built
        /// and its IContactSrv pointer is returned, whichever of the three was asked for. Any other
        /// ID throws E_NOINTERFACE, so S_OK is returned only after success.
        /// </summary>
        public int CreateInstance (IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;

            if (pUnkOuter != IntPtr.Zero)
                Marshal.ThrowExceptionForHR(CLASS_E_NOAGGREGATION);

            
            if (riid == new Guid(EDatevReplicatorSDDInterop.ClassId)
                || riid == new Guid("00020400-0000-0000-C000-000000000046") // IDispatch
                || riid == new Guid("00000000-0000-0000-C000-000000000046") // IUnknown
                )
            {
                // Create the instance of the .NET object
                ppvObject = Marshal.GetComInterfaceForObject(new EDatevReplicatorSDDInterop(), typeof(IContactSrv));
            }
            else // The GUID passed in is one for an interface we do not support,
                // so return a "NoInterface" error
                Marshal.ThrowExceptionForHR(E_NOINTERFACE);
            
            return S_OK;
        }

        /// <summary>
        /// Ignores fLock and reports success, so this call does not change the server's lock count.
        /// </summary>
        public int LockServer (bool fLock)
        {
            return S_OK;
        }
    };

}
