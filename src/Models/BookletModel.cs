/*
 * Describes a scanned answer booklet: where its file lives, where it was imported from, its
 * scanning centre and times, and its subject and examination.
 */
using System;
using System.Collections.Generic;

namespace ePen.Models
{
    public class BookletModel
    {
        public string Code { get; set; }
        public string FilePath { get; set; }
        public string URLPath { get; set; }
        public string ImportedSourceFilePath { get; set; }
        public string ScanningCentreCode { get; set; }
        public DateTime ScannedOn { get; set; }
        public DateTime ImportedOn { get; set; }
        public string SubjectCode { get; set; }
        public string ExaminationCode { get; set; }
        public CandidateBookletModel CandidateBooklet { get; set; }
        public ExaminationSubjectModel ExamSubject { get; set; }
        public ScanningCentreModel ScanCentre { get; set; }
        /// <summary>
        /// Links the booklet to its ValuationBookletModel records, each of which carries a
        /// valuation type code and status.
        /// </summary>
        public ICollection<ValuationBookletModel> ValuationBooklet { get; set; }
    }
}
