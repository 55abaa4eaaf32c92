/*
 * Configures AutoMapper to turn question and section models into their score models.
 */
using AutoMapper;
using ePen.Models;

namespace ePen.Mapping
{
    public class GeneralMapping : Profile
    {
        public GeneralMapping() : base()
        {
            // QPQuestion is mapped from the whole source question, and QPSection from that
            // question's own section.
            CreateMap<QuestionPaperQuestionModel, QuestionPaperQuestionScoreModel>()
                .ForMember(qpqs => qpqs.QPQuestion, conf => conf.MapFrom(qpq => qpq))
                .ForMember(qpqs => qpqs.QPSection, conf => conf.MapFrom(qpq => qpq.QPSection));
            CreateMap<QuestionPaperSectionModel, QuestionPaperSectionScoreSummaryModel>()
                .ForMember(sq => sq.QuestionsScore, conf => conf.MapFrom(q => q.QPQuestions))
                .ForMember(sq => sq.QPSection, conf => conf.MapFrom(q => q));

        }
    }
}
