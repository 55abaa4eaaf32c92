namespace ePen.Models
{
    /// <summary>
    /// Five identity document kinds, numbered 1 to 5.
    /// </summary>
    public enum IdentityTypes
    {
        AadharCard = 1,
        DrivingLicense = 2,
        VotedId = 3,
        BankPassbook = 4,
        UniversityIdentityCard = 5
    }
}
