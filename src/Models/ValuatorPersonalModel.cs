/*
 * A valuator's full name, mobile number and email.
 */
namespace ePen.Models
{
    public class ValuatorPersonalModel
    {
        public string ValuatorCode { get; set; }
        public string FullName { get; set; }
        public string MobileNo { get; set; }
        public string EmailId { get; set; }
        public ValuatorModel Valuator { get; set; }
    }
}
