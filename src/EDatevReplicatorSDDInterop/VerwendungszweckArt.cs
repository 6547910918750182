namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// The purpose of a communication entry, as the SDD codes it in Verwendungszweck/@Art.
    /// </summary>
    enum VerwendungszweckArt
    {
        StandardTelefon = 1,
        EMail = 2,
        Internet = 3,
        Geschäftsleitungstelefon = 4,
        Fax = 5,
        Handy = 6,
    }
}
