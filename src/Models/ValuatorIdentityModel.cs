/*
 * A valuator's identity document type and number.
 */
namespace ePen.Models
{
    public class ValuatorIdentityModel
    {
        public string ValuatorCode { get; set; }
        public IdentityTypes IdentityType { get; set; }
        public string IdentityNo { get; set; }
        public ValuatorModel Valuator { get; set; }
    }
}
