/*
 * Turns a response XML document into a sequence of institution records and hands each record to a
 * converter for the contact interface. GetContactEnumerator loads the response and keeps its
 * namespace, then GetNewInstance wraps the current element together with that namespace. The
 * enumerator must therefore be built before any converter is created.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EDatevReplicatorSDDInterop
{
    class EContactSourceInstitutionen : EDataSource
    {
        const string _contractID = "Datev.Inst.Contract.1.0";
        const string _sElement = "TELEFONIE";
        XNamespace _nameSpace;
        IEnumerable<XElement> _InstitutionDetails;

        public EContactSourceInstitutionen()
        {
            _InstitutionDetails = null;
        }

        protected override IEnumerator GetContactEnumerator()
        {
            var reader = _Response.CreateReader();
            if (reader == null)
                throw new System.NullReferenceException("EContactSourceInstitutionen: Unable to create reader from request.");

            var element = XElement.Load(reader);
            if (element == null)
                throw new System.NullReferenceException("EContactSourceInstitutionen: Unable to load element from reader.");
            _nameSpace = element.Name.Namespace;

            // Keeps only TELEFONIE elements in the root element's namespace whose ID attribute is
            // non-empty. An element with no ID attribute casts to null and is dropped.
            _InstitutionDetails = element.Descendants(_nameSpace + _sElement)
                .Where(el => !string.IsNullOrEmpty((string)el.Attribute("ID"))).AsResettable<XElement>();
            return _InstitutionDetails == null ? null : _InstitutionDetails.GetEnumerator();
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
            return new EConvertInstitutionen(_nameSpace, (XElement)currentEnum.Current);
        }
    }
}
