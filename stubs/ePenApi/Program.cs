// ePen API stand-in: an ASP.NET Core minimal API with every route that ePen's services call,
// answering with the envelope they read (Succeed, Message, Errors, Data). Listens on
// http://127.0.0.1:5080 unless --urls says otherwise. Not the real API server.
using System;
using System.Linq;
using System.Text.Json.Serialization.Metadata;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using ePen.Models;

namespace ePenApi
{
    public static class EPenApi
    {
        public static void Main(string[] args)
        {
            CreateApp(args).Run();
        }

        public static WebApplication CreateApp(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Services.ConfigureHttpJsonOptions(options =>
            {
                // PascalCase as the client writes it; computed members (no setter) are left out,
                // since they read navigation properties that a reply does not carry.
                options.SerializerOptions.PropertyNamingPolicy = null;
                options.SerializerOptions.ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles;
                options.SerializerOptions.TypeInfoResolver = new DefaultJsonTypeInfoResolver
                {
                    Modifiers = { typeInfo => { foreach (var property in typeInfo.Properties.Where(p => p.Set == null).ToList()) typeInfo.Properties.Remove(property); } }
                };
            });
            var state = new ApiState(AppContext.BaseDirectory);
            builder.Services.AddSingleton(state);
            var app = builder.Build();

            // Every route but sign-in needs the token that sign-in handed out.
            app.Use(async (context, next) =>
            {
                var header = context.Request.Headers.Authorization.ToString();
                var token = header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
                if (!context.Request.Path.StartsWithSegments("/account/authenticate", StringComparison.OrdinalIgnoreCase) && !state.Run(() => state.IsValidToken(token)))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    await context.Response.WriteAsJsonAsync(new APIResponse { Succeed = false, Message = "Sign in first: the request carries no valid token." });
                    return;
                }
                await next();
            });

            MapRoutes(app, state);
            return app;
        }

        private static IResult Reply(ApiState state, Func<object> action)
        {
            try
            {
                return Results.Json(new APIResponse { Succeed = true, Data = state.Run(action) });
            }
            catch (ApiException ex)
            {
                return Results.Json(new APIResponse { Succeed = false, Message = ex.Message });
            }
        }

        private static IResult Document(ApiState state, Func<(string FileName, byte[] Content)> action)
        {
            try
            {
                var pdf = state.Run(action);
                return Results.Json(new DocumentResponse { Succeed = true, FileName = pdf.FileName, FileCreatedOn = DateTime.Now, Data = Convert.ToBase64String(pdf.Content) });
            }
            catch (ApiException ex)
            {
                return Results.Json(new DocumentResponse { Succeed = false, Message = ex.Message });
            }
        }

        private static void MapRoutes(WebApplication app, ApiState state)
        {
            app.MapPost("/account/authenticate", (LoginRequest body) => Reply(state, () => state.Authenticate(body.ValuatorCode, body.Password)));
            app.MapPut("/account/change-password-username", (LoginRequest body) => Reply(state, () => state.ChangePassword(body.ValuatorCode, body.Password, body.NewPassword)));

            var valuator = app.MapGroup("/v1/Valuator");
            valuator.MapPut("/UpdateStatus", (StatusRequest body) => Reply(state, () => state.UpdateStatus(body.ValuatorCode, body.Status)));
            valuator.MapGet("/{valuatorCode}/detailed", (string valuatorCode) => Reply(state, () => state.GetValuator(valuatorCode)));
            valuator.MapGet("/{valuatorCode}/{examinationCode}/{subjectCode}/{valuationTypeCode}/valuation", (string valuatorCode, string examinationCode, string subjectCode, string valuationTypeCode) =>
                Reply(state, () => state.AllotBooklet(valuatorCode, examinationCode, subjectCode, valuationTypeCode)));
            valuator.MapGet("/{valuatorCode}/{subjectCode}/{examinationCode}/{valuationTypeCode}/bookletforretotalling", (string valuatorCode, string subjectCode, string examinationCode, string valuationTypeCode) =>
                Reply(state, () => state.GetBookletForRetotalling(valuatorCode, subjectCode, examinationCode, valuationTypeCode)));
            valuator.MapGet("/{valuatorCode}/valuatedbookletsummary", (string valuatorCode) => Reply(state, () => state.GetValuatedBookletSummary(valuatorCode)));
            valuator.MapGet("/{valuatorCode}/{valuationDate}/{subjectCode}/{examinationCode}/bookletscoresummary", (string valuatorCode, string valuationDate, string subjectCode, string examinationCode) =>
                Reply(state, () => state.GetBookletScoreSummary(valuatorCode, valuationDate, subjectCode, examinationCode)));
            valuator.MapGet("/{valuatorCode}/{subjectCode}/{examinationCode}/bookletscount", (string valuatorCode, string subjectCode, string examinationCode) =>
                Reply(state, () => state.GetBookletsCount(valuatorCode, subjectCode, examinationCode)));

            app.MapPost("/v1/ValuatorPersonal", (ValuatorPersonalModel body) => Reply(state, () => state.SaveDetail(body.ValuatorCode, body, (v, d) => { v.PersonalDetail = d; v.ShouldCollectPersonalDetails = false; })));
            app.MapGet("/v1/ValuatorPersonal/{valuatorCode}", (string valuatorCode) => Reply(state, () => state.GetDetail(valuatorCode, v => v.PersonalDetail)));
            app.MapPost("/v1/ValuatorBank", (ValuatorBankModel body) => Reply(state, () => state.SaveDetail(body.ValuatorCode, body, (v, d) => { v.BankDetail = d; v.ShouldCollectBankDetails = false; })));
            app.MapGet("/v1/ValuatorBank/{valuatorCode}", (string valuatorCode) => Reply(state, () => state.GetDetail(valuatorCode, v => v.BankDetail)));
            app.MapPost("/v1/ValuatorIdentity", (ValuatorIdentityModel body) => Reply(state, () => state.SaveDetail(body.ValuatorCode, body, (v, d) => { v.IdentityDetail = d; v.ShouldCollectIdentityDetails = false; })));
            app.MapGet("/v1/ValuatorIdentity/{valuatorCode}", (string valuatorCode) => Reply(state, () => state.GetDetail(valuatorCode, v => v.IdentityDetail)));
            app.MapPost("/v1/ValuatorValuationSetting", (ValuatorValuationSettingModel body) => Reply(state, () => state.SaveValuationSetting(body)));

            app.MapPut("/v1/Booklet", (RetotallingBookletStatusModel body) => Reply(state, () => state.UpdateRetotallingStatus(body)));
            app.MapGet("/v1/Booklet/{examinationCode}/{subjectCode}/{bookletCode}/pdf", (string examinationCode, string subjectCode, string bookletCode) =>
                Document(state, () => state.GetBookletPDF(examinationCode, subjectCode, bookletCode)));
            app.MapGet("/v1/Booklet/{examinationCode}/{subjectCode}/{valuationTypeCode}/{bookletCode}/pdf", (string examinationCode, string subjectCode, string valuationTypeCode, string bookletCode) =>
                Document(state, () => state.GetRetotallingBookletPDF(examinationCode, subjectCode, valuationTypeCode, bookletCode)));

            app.MapPost("/v1/AllotedBooklet", (SubmissionRequest body) => Reply(state, () => state.Submit(body)));
            app.MapGet("/v1/AllotedBooklet/{bookletCode}/{subjectCode}/{valuationTypeCode}/{valuatorCode}", (string bookletCode, string subjectCode, string valuationTypeCode, string valuatorCode) =>
                Reply(state, () => state.GetQuestionScores(bookletCode, subjectCode, valuationTypeCode, valuatorCode)));

            app.MapPost("/v1/BookletPageNavigation", (AllotedBookletPageNavigationModel body) => Reply(state, () => state.AddNavigation(body)));
            app.MapPut("/v1/BookletPageNavigation", (AllotedBookletPageNavigationModel body) => Reply(state, () => state.UpdateNavigation(body)));
            app.MapGet("/v1/BookletPageNavigation/{bookletCode}/{subjectCode}/{valuationTypeCode}/booklet", (string bookletCode, string subjectCode, string valuationTypeCode) =>
                Reply(state, () => state.GetNavigations(bookletCode, subjectCode, valuationTypeCode)));
            app.MapPost("/v1/BookletPageScore", (AllotedBookletPageScoreModel body) => Reply(state, () => state.AddPageScore(body)));
            app.MapGet("/v1/BookletPageScore/{bookletCode}/{subjectCode}/{valuationTypeCode}/booklet", (string bookletCode, string subjectCode, string valuationTypeCode) =>
                Reply(state, () => state.GetPageScores(bookletCode, subjectCode, valuationTypeCode)));
            app.MapPost("/v1/BookletAnnotation", (AllotedBookletAnnotationModel body) => Reply(state, () => state.SaveAnnotation(body)));
            app.MapDelete("/v1/BookletAnnotation/{annotationId:long}", (long annotationId) => Reply(state, () => state.DeleteAnnotation(annotationId)));
            app.MapGet("/v1/BookletAnnotation/{bookletCode}/{subjectCode}/{valuationTypeCode}/booklet", (string bookletCode, string subjectCode, string valuationTypeCode) =>
                Reply(state, () => state.GetAnnotations(bookletCode, subjectCode, valuationTypeCode)));

            app.MapGet("/v1/Examination", () => Reply(state, () => state.GetExaminations()));
            app.MapGet("/v1/ExaminationSubject/{examinationCode}/related", (string examinationCode) => Reply(state, () => state.GetRelatedSubjects(examinationCode)));
        }
    }

    public class LoginRequest
    {
        public string ValuatorCode { get; set; }
        public string Password { get; set; }
        public string NewPassword { get; set; }
    }

    public class StatusRequest
    {
        public string ValuatorCode { get; set; }
        public ePen.Models.Enums.ValuatorStatuses Status { get; set; }
    }
}
