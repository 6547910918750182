namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// The medium of a communication entry, as the SDD codes it in Kommunikation/Medium.
    /// </summary>
    enum KommunikationsMedium
    {
        Telefon = 1,
        EMail = 2,
        Internet = 3,
        Fax = 5,
    }
}
