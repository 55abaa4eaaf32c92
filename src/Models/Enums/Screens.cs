/*
 * Screen identifiers, with the valuator detail screens taking 11 to 13.
 */
namespace ePen.Models.Enums
{
    public enum Screens
    {
        ChangePassword = 1,
        ValuatorPersonalDetails = 11,
        ValuatorBankDetails = 12,
        ValuatorIdentityDetails = 13
    }
}
