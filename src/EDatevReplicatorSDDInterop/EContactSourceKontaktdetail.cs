/*
 * Supplies the KontaktDetail contact source. It parses the response that the base class fetched
 * under the browse contract and keeps only KontaktDetail descendants that have a non-empty ID
 * attribute. Each kept element is handed to EConvertKontaktdetail. The XML namespace is taken from
 * the document root, so the converter can build qualified child names with it.
 */
using System.Xml.Linq;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

using NLog;


namespace EDatevReplicatorSDDInterop
{
    internal class EContactSourceKontaktdetail : EDataSource
    {
        private const string		_contractID = "Datev.Sdd.Contract.Browse.1.2";
        private const string		_sElement	= "KontaktDetail";
        private XNamespace			_nameSpace;
        private IEnumerable<XElement>	_KontaktDetails;

        public EContactSourceKontaktdetail() : base()
        {
            _KontaktDetails = null;
        }
        /// <summary>
        /// Called lazily from the base class's GetNextContact after Init has stored a response. It
        /// throws instead of returning null when no reader or root element can be obtained.
        /// </summary>
        protected override IEnumerator GetContactEnumerator()
        {
            var     reader      = _Response.CreateReader();
            if (reader == null)
                throw new NullReferenceException("EContactSourceKontaktdetail: Unable to create reader from request.");
            var     xdoc        = XElement.Load(reader);
            if (xdoc == null)
                throw new NullReferenceException("EContactSourceKontaktdetail: Unable to load element from reader.");
            // Set here and passed to every converter in GetNewInstance, so GetNewInstance must
            // only run after this method.
            _nameSpace          = xdoc.Name.Namespace;
            _KontaktDetails =
                (from el in xdoc.Descendants(_nameSpace + _sElement)
                    where !string.IsNullOrEmpty((string)el.Attribute("ID"))
                    select el).AsResettable();
            if (_KontaktDetails == null)
                return null;
            return _KontaktDetails.GetEnumerator();
        }
        protected override string GetElement()
        {
            return _sElement;
        }
        protected override string GetContractID()
        {
            return _contractID;
        }
        protected override EConvertIECOMContact GetNewInstance(IEnumerator currentEnum)
        {
            return new EConvertKontaktdetail(_nameSpace, (XElement)currentEnum.Current);
        }
    }
}
