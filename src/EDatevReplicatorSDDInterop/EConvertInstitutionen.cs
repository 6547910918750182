/*
 * Converts one Institutionen XML element into the contact form that EConvertIECOMContact expects.
 * The constructor stores the element and namespace, then Init reads the Name and every
 * Kommunikation descendant into key-value entries and passes them to the base Init. Display name
 * and company both come from the Name child. Addresses are read on demand from the Anschrift
 * descendants by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Trace = System.Diagnostics.Trace;

namespace EDatevReplicatorSDDInterop
{

	internal class EConvertInstitutionen : EConvertIECOMContact
	{
		private XElement		_telefonie;
		private XNamespace		_nameSpace;

        public EConvertInstitutionen(XNamespace nameSpace, XElement telefonie)
		{
			_telefonie	= telefonie;
			_nameSpace	= nameSpace;
			Init();
		}
		protected override string GetEntryStoreID()
		{
			return EGlobals.DATEV_INSTITUTIONEN;
		}
		protected override string GetEntryID()
		{
			return (string)_telefonie.Attribute("ID");
		}
		protected override string GetDisplayName()
		{
			return (string)_telefonie.Element(_nameSpace + "Name");
		}
		protected override string GetCompany()
		{
			return GetDisplayName();
		}
		/// <summary>
		/// Returns null when there is no Anschrift, or on any exception, such as ElementAt with an
		/// out-of-range iIndex; the exception is only traced. For StrassePostfach, an Art value of
		/// PF adds a prefix: Art PF with StrassePostfach 1234 gives "Postfach 1234", and any other
		/// Art adds nothing.
		/// </summary>
		protected override string GetAddress(string strProperty, int iIndex)
		{
			try
			{
				IEnumerable<XElement> a = _telefonie.Descendants(_nameSpace + "Anschrift");
				if (a.Count() > 0)
				{
					XElement element = a.ElementAt<XElement>(iIndex);
					if (element != null)
					{
						string sAddition = "";
						if (strProperty == "StrassePostfach")
						{
							sAddition = (string)element.Element(_nameSpace + "Art");
							if (sAddition == "PF")
								sAddition = "Postfach ";
							else
								sAddition = "";
						}
						return	sAddition + (string)element.Element(_nameSpace + strProperty);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return null;
		}
		private void Init()
		{
			EKVEntryList kvEntryList = new EKVEntryList();

			string sName = (string)_telefonie.Element(_nameSpace + "Name");

			IEnumerable<XElement> communications = _telefonie.Descendants(_nameSpace + "Kommunikation");
			if (communications != null)
			{
				foreach (XElement communication in communications)
				{
					int iMedium = 0;
					string strMedium	= (string)communication.Element(_nameSpace + "Medium");				// type (phone, email, fax, etc.)
					string strNummer	= (string)communication.Element(_nameSpace + "Nummer");				// number - to be shown
					string strNormiert	= (string)communication.Element(_nameSpace + "NormierteNummer");	// number - to be used for search, etc.
					string strNotiz		= (string)communication.Element(_nameSpace + "Notiz");
					// A Kommunikation whose Medium is not an integer is dropped. Institutionen
					// entries carry no usage list, hence the null last argument.
					if (int.TryParse(strMedium, out iMedium))
						kvEntryList.Add(new EKVEntry(iMedium, strNummer, strNormiert, strNotiz, null));
				}
			}

			Init(sName, kvEntryList);
		}
	}
}
