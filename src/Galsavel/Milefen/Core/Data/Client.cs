namespace Galsavel.Milefen.Core.Data
{
    /// <summary>
    /// Client installation; it selects the Azure AD configuration section at start-up.
    /// </summary>
    public enum Client
    {
        BelvotecAdm = 0,
        Cynolia = 1,
        GalsavelRenneNo = 2,
        Norbevel = 3,
        Nornenia = 4,
        Oncologos = 5,
        SanFrancisco = 6
    }
}
