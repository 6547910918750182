/*
 * Converts one KontaktDetail XML element, through its Kontakt child, into the contact form that
 * EConvertIECOMContact expects. The constructor resolves Kontakt before Init. Init decides whether
 * the contact is a company and collects each Kommunikation, with its Verwendungszweck usage codes,
 * into key-value entries, which it hands with the Kurzname to the base Init. For persons, first
 * and last names are split from Langname on commas; for companies they are null, and Langname
 * serves as both display name and company.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System;
using Trace = System.Diagnostics.Trace;
namespace EDatevReplicatorSDDInterop
{

	internal class EConvertKontaktdetail : EConvertIECOMContact
	{
		private XElement		_kontaktDetail;
		private XElement		_kontakt;
		private XNamespace		_nameSpace;
		private bool			_IsCompany;

        public EConvertKontaktdetail(XNamespace nameSpace, XElement kontaktDetail)
		{
			_kontaktDetail	= kontaktDetail;
			_nameSpace		= nameSpace;
			// If the element has no Kontakt child, _kontakt is null and the Element calls in Init
			// throw a NullReferenceException.
			_kontakt		= _kontaktDetail.Element(_nameSpace + "Kontakt");
			Init();
		}
		/// <summary>
		/// Splits "Last, First" text: one part gives only a last name, two parts give last and
		/// first, and more parts are joined back with commas to form the first name. Example:
		/// "Muster, Hans, Dr." splits into "Muster", " Hans", " Dr."; the join gives " Hans, Dr.",
		/// and trimming gives last "Muster" and first "Hans, Dr.". Null or whitespace input leaves
		/// both empty.
		/// </summary>
		private void getLastFirstName(string sLangname, out string sLast, out string sFirst)
		{
			sLast = string.Empty;
			sFirst = string.Empty;
			if (string.IsNullOrWhiteSpace(sLangname))
				return;
			var ll = sLangname.Split(new char[] { ',' });
			switch (ll.Count())
			{
				case 0:
					return;
				case 1:
					sLast = ll[0];
					sFirst = string.Empty;
					break;
				case 2:
					sLast = ll[0];
					sFirst = ll[1];
					break;
				default:
					sLast = ll[0];
					sFirst = string.Join(",", ll, 1, ll.Count() - 1);
					sFirst = sFirst.Trim(new char[] { '\t', ' ', ',' });
					break;
			}
			sLast = sLast.Trim();
			sFirst = sFirst.Trim();
		}
		protected override string GetEntryStoreID()
		{
			return EGlobals.DATEV_ADRESSATEN;
		}
		protected override string GetEntryID()
		{
			return (string)_kontaktDetail.Attribute("ID");
		}
		protected override string GetDisplayName()
		{
			return (string)_kontakt.Element(_nameSpace + "Langname");
		}
		/// <summary>
		/// Re-parses Langname on every call, as GetLastName does. A company gets null rather than
		/// an empty string.
		/// </summary>
		protected override string GetFirstName()
		{
			if (!_IsCompany)
			{
				string	sLangname = (string)_kontakt.Element(_nameSpace + "Langname");
				string	sFirst		= string.Empty;
				string	sLast		= string.Empty;
				getLastFirstName(sLangname, out sLast, out sFirst);
				return sFirst;
			}
			return null;
		}
		protected override string GetLastName()
		{
			if (!_IsCompany)
			{
				string	sLangname = (string)_kontakt.Element(_nameSpace + "Langname");
				string	sFirst		= string.Empty;
				string	sLast		= string.Empty;
				getLastFirstName(sLangname, out sLast, out sFirst);
				return sLast;
			}
			return null;
		}
		protected override string GetCompany()
		{
			return GetDisplayName();
		}
		/// <summary>
		/// Works like the Institutionen version, except that the post-office-box marker PF is read
		/// from Adressart instead of Art. Out-of-range indexes and other exceptions are traced and
		/// give null.
		/// </summary>
		protected override string GetAddress(string strProperty, int iIndex)
		{
			try
			{
				IEnumerable<XElement> a = _kontakt.Descendants(_nameSpace + "Anschrift");
				if (a.Count() > 0)
				{
					XElement element = a.ElementAt<XElement>(iIndex);
					if (element != null)
					{
						string	sAddition = "";
						if (strProperty == "StrassePostfach")
						{
							sAddition = (string)element.Element(_nameSpace + "Adressart");
							if (sAddition == "PF")
								sAddition = "Postfach ";
							else
								sAddition = "";
						}
						return sAddition + (string)element.Element(_nameSpace + strProperty);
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
			EKVEntryList	kvEntryList = new EKVEntryList();

			// Typ takes precedence when it parses as an integer, and 2 means company. Otherwise
			// IstBetriebsstaette equal to 1 means company. If neither parses, the contact is
			// treated as a person.
			int iTypeNum;
			if (int.TryParse((string)_kontakt.Element(_nameSpace + "Typ"), out iTypeNum))
				_IsCompany = iTypeNum == 2;
			else
			if (int.TryParse((string)_kontakt.Element(_nameSpace + "IstBetriebsstaette"), out iTypeNum))
				_IsCompany = iTypeNum == 1;
			else
				_IsCompany = false;
			string	strKurzname = (string)_kontakt.Element(_nameSpace + "Kurzname");

			IEnumerable<XElement> communications = _kontakt.Descendants(_nameSpace + "Kommunikation");
			if (communications != null)
			{
				foreach (XElement communication in communications)
				{
					int		iMedium				= 0;
					string	strMedium			= (string)communication.Element(_nameSpace + "Medium");				// type (phone, email, fax, etc.)
					string	strNummer			= (string)communication.Element(_nameSpace + "Nummer");				// number - to be shown
					string	strNormiertenNummer	= (string)communication.Element(_nameSpace + "NormierteNummer");	// number - to be used for search, etc.
					string	strNotiz			= (string)communication.Element(_nameSpace + "Notiz");
					// Holds the numeric Art attributes of each Verwendungszweck; non-numeric
					// values are skipped, so the list may be empty but is never null.
					List<int>	lstNutzung		= new List<int>();
					IEnumerable<XElement> comPurposes = communication.Descendants(_nameSpace + "Verwendungszweck");
					foreach (XElement comPurpose in comPurposes)
					{
						int iNutzung;
						if (int.TryParse((string)comPurpose.Attribute("Art"), out iNutzung))
							lstNutzung.Add(iNutzung);
					}
					if (int.TryParse(strMedium, out iMedium))
						kvEntryList.Add(new EKVEntry(iMedium, strNummer, strNormiertenNummer, strNotiz, lstNutzung));
				}
			}

			Init(strKurzname, kvEntryList);
		}
	}
}
