/*
 * A question section is either a section (1) or a question group (2).
 */
namespace ePen.Models
{
    public enum QuestionSectionTypes
    {
        Section = 1,
        QuestionGroup = 2
    }
}
