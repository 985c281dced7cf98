// Stand-in for the app's server, its assessments: each area's assessments, the scores given to
// their items, their signing, which completes them, and the completed one as a PDF.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Assessments;

namespace MIDALIA.Api.Server
{
    public static class AssessmentEndpoints
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            app.MapGet("/api/assessments", (HttpRequest request, int areaId, bool completed) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Assessments)
                    return Results.Ok(data.Assessments.Where(a => a.AreaId == areaId && a.CompletedAt.HasValue == completed).OrderByDescending(a => a.CompletedAt).ToList());
            });

            app.MapGet("/api/assessments/{id}", (HttpRequest request, int id) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                var assessment = data.Assessments.FirstOrDefault(a => a.Id == id);
                return assessment == null ? Results.NotFound() : Results.Ok(assessment);
            });

            app.MapGet("/api/assessments/{id}/pdf", (HttpRequest request, int id) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                var assessment = data.Assessments.FirstOrDefault(a => a.Id == id && a.CompletedAt.HasValue);
                if (assessment == null)
                    return Results.NotFound();
                var lines = new List<string> { assessment.Name, $"Assessee: {assessment.CompletedFor}", $"Assessor: {assessment.Assessor}", string.Empty };
                foreach (var skill in assessment.SkillInstructions)
                    lines.AddRange(new[] { skill.Name }.Concat(skill.InstructionItems.Select(i => $"{i.Name}: {i.Score}")));
                lines.AddRange(assessment.Signatures.Select(s => $"Signed by {s.SignedBy} at {s.SignedAt:yyyy-MM-dd HH:mm} UTC"));
                return Results.File(Checks.Pdf(lines), "application/pdf");
            });

            app.MapPost("/api/assessments/{id}/scores", (HttpRequest request, int id, AssessmentScore score) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Assessments)
                {
                    var item = data.Assessments.FirstOrDefault(a => a.Id == id && !a.CompletedAt.HasValue)?.SkillInstructions
                        .SelectMany(s => s.InstructionItems).FirstOrDefault(i => i.Id == score.ItemId);
                    if (item == null)
                        return Results.NotFound();
                    item.Score = score.Score;
                    return Results.Ok(item);
                }
            });

            app.MapPost("/api/assessments/{id}/sign", (HttpRequest request, int id, Assessment signed) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                if (string.IsNullOrWhiteSpace(signed?.CompletedFor) || signed.Signatures.Count == 0)
                    return Results.BadRequest();
                lock (data.Assessments)
                {
                    var assessment = data.Assessments.FirstOrDefault(a => a.Id == id && !a.CompletedAt.HasValue);
                    if (assessment == null)
                        return Results.NotFound();
                    assessment.CompletedAt = DateTime.UtcNow;
                    assessment.CompletedFor = signed.CompletedFor;
                    assessment.Assessor = signed.Signatures[0].SignedBy;
                    foreach (var signature in signed.Signatures)
                        signature.SignedAt = assessment.CompletedAt.Value;
                    assessment.Signatures = signed.Signatures;
                    return Results.Ok(assessment);
                }
            });
        }
    }
}
