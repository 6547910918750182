/*
 * Base class for a contact source that reads one element collection from the SDD data environment
 * and walks it contact by contact. Init builds a read request from the subclass's element name and
 * contract ID plus the optional filter, executes it and stores the response; the subclass later
 * parses that response into an enumerator. GetFirstContact and GetNextContact return converted
 * contacts, returning the same contact object repeatedly while it reports that more communication
 * entries remain. DumpResponse writes the raw response to a log file at most once per Init.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;

using NLog;

using Datev.Sdd.Data.ClientInterfaces;
using Datev.Sdd.Data.ClientPlugIn;

namespace EDatevReplicatorSDDInterop
{

    internal abstract class EDataSource
	{
		protected Response		_Response;
		protected IEnumerator	_ContactEnumerator;
		protected EConvertIECOMContact	_CurrentContact;
		/// <summary>
		/// True while _CurrentContact still needs more processing; the next GetNextContact then
		/// advances that contact's communication index instead of the enumerator.
		/// </summary>
		protected bool			_bContinueCurrentContact;
        private string			_sFilter;

		protected abstract	string				GetElement();
		protected abstract	string				GetContractID();
		protected abstract	IEnumerator			GetContactEnumerator();
		protected abstract	EConvertIECOMContact	GetNewInstance(IEnumerator currentEnum);

		private const string		_dataEnv = "Datev.DataEnvironment.Default";
		private bool				_bDumpWritten;



		private static NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

		public EDataSource()
		{
			_ContactEnumerator	= null;
		}
		public void SetFilterExpression(string sFilter)
		{
			_sFilter = sFilter; 
		}
		public void Reset()
		{
			if (_Response != null)
				_Response.Dispose();
		}
		/// <summary>
		/// Disposes any earlier response before replacing it. It clears the enumerator so that the
		/// subclass parses the new response on the next GetNextContact. Returns whether the new
		/// response holds data.
		/// </summary>
		public bool Init()
		{
			_bDumpWritten = false;
			_Logger.Debug("Initializing EDataSource: {0} {1}", GetElement(), GetContractID());
			Request request = Proxy.Instance.RequestHelper.CreateDataObjectCollectionAccessReadRequest(GetElement(), GetContractID(), _dataEnv, _sFilter);
			if (_Response != null)
				_Response.Dispose();
			_Response = Proxy.Instance.RequestHandler.Execute(request);
			_ContactEnumerator = null;

			return _Response.HasData;
		}


		public EConvertIECOMContact GetFirstContact()
		{
			_CurrentContact				= null;
			_bContinueCurrentContact	= false;
			if (_ContactEnumerator != null)
				_ContactEnumerator.Reset();
			return GetNextContact();
		}
		/// <summary>
		/// Example: if FurtherProcessingNeeded returns true twice and then false, the same contact
		/// is returned three times, with its index advanced before the second and third returns,
		/// before the enumerator moves on. Returns null when no enumerator can be made or all
		/// elements are consumed.
		/// </summary>
		public EConvertIECOMContact GetNextContact()
		{
			if (_ContactEnumerator == null)
				_ContactEnumerator = GetContactEnumerator();
			if (_ContactEnumerator == null)
				return null;

			bool bRet = false;
			if (_bContinueCurrentContact)
			{
				_CurrentContact.MoveNextKommunikationsVerbindungsIndex();
				bRet = true;
			}
			else
				if (_ContactEnumerator.MoveNext())
				{
					_CurrentContact = GetNewInstance(_ContactEnumerator);
					bRet = true;
				}

			if (bRet)
			{
				_bContinueCurrentContact = _CurrentContact.FurtherProcessingNeeded();
				return _CurrentContact;
			}
			return null;
		}
		private void DumpResponse(string sDump)
		{
			string sLogFilePath	= Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			sLogFilePath		+= Path.DirectorySeparatorChar + "logs" + Path.DirectorySeparatorChar;
			// Builds the file path in a logs folder beside the executing assembly from the element
			// name and the local time to the second; hh is the 12-hour clock.
			string sLogFileName = string.Concat(sLogFilePath, "EDatevSDDReplicatorDll_" + GetElement() + "_", DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss"), ".txt" );
            StreamWriter streamWriter = new StreamWriter(sLogFileName);
			streamWriter.Write(sDump);
			streamWriter.Close();
			streamWriter.Dispose();
		}
		public void DumpResponse()
		{
			// Any exception is logged instead of thrown, including one from reading
			// _CurrentContact before any contact exists.
			try
			{
				_Logger.Debug("contractID: {0}", GetContractID());
				_Logger.Debug("CurrentContact: {0} {1}", _CurrentContact.EntryIDStore, _CurrentContact.EntryID);
				if (_Response == null)
					_Logger.Debug("_Response == null");
				else
				if (!_Response.HasData)
					_Logger.Debug("_Response has no data");
				else
				if (!_bDumpWritten)
				{
					_bDumpWritten = true;
					DumpResponse(_Response.Data);
				}
			}
			catch (Exception ex)
			{
				_Logger.Error(ex);
			}
		}
	}
}
