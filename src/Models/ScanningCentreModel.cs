/*
 * A scanning centre with its title and the booklets scanned there.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class ScanningCentreModel
    {
        public string ScanningCentreCode { get; set; }
        public string Title { get; set; }
        public ICollection<BookletModel> Booklets { get; set; }
    }
}
