/*
 * An organization with its titles, owning the examinations that point back to it through
 * OrganizationCode.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class OrganizationModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string ReportTitle { get; set; }
        public IEnumerable<ExaminationModel> Examinations { get; set; }
    }
}
