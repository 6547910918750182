/*
 * Chains the contact sources into one sequence keyed by position. Key 0 is the KontaktDetail
 * source, filtered by the global filter expression, and key 1 is the Institutionen source with no
 * filter. Init resets every source and initialises only the first one. When the current source
 * runs dry, GetNext resets it, moves to the next key and initialises that source; after the last
 * key it resets all sources and returns null.
 */
using System.Collections.Generic;
using System.Linq;

using NLog;

namespace EDatevReplicatorSDDInterop
{
    internal class EDataSourceMap : Dictionary<int, EDataSource>
    {
        private int	_iCurrentSource;

        public EDataSourceMap()
            : base()
        {
            _iCurrentSource = 0;
            Add(0, new EContactSourceKontaktdetail());
            Add(1, new EContactSourceInstitutionen());
        }
        public bool Init()
        {
            this.Reset();
            this[0].SetFilterExpression(EGlobals.sFilterExpression);
            this[1].SetFilterExpression("");
            return (this.First().Value.Init());
        }
        public EDataSource GetCurrentDataSource()
        {
            return this[_iCurrentSource];
        }
        public void Reset()
        {
            foreach (var key in this.Keys)
            {
                this[key].Reset();
            }
        }
        public EConvertIECOMContact GetFirst()
        {
            _iCurrentSource = 0;
            if (this.ContainsKey(_iCurrentSource))
            {
                // If the first source yields nothing, GetNext switches to the next source instead
                // of ending here.
                EConvertIECOMContact contact = this[_iCurrentSource].GetFirstContact();
                if (contact == null)
                    return GetNext();
                return contact;
            }
            return null;
        }
        public EConvertIECOMContact GetNext()
        {
            EConvertIECOMContact contact = this[_iCurrentSource].GetNextContact();
            if (contact == null)
            {
                this[_iCurrentSource].Reset();
                _iCurrentSource++;
                if (this.ContainsKey(_iCurrentSource))
                {
                    this[_iCurrentSource].Init();
                    // Only one read is attempted on the newly initialised source. If that source
                    // is empty, null is returned and no further key is tried.
                    return this[_iCurrentSource].GetNextContact();
                }
                else
                    this.Reset();
            }
            return contact;
        }
    }
}
