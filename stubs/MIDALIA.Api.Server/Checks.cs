// Stand-in for the server's checklists and audits: each starts from its template's items in a
// work area, stores every answer, open field and item comment, is signed, and gives its PDF made
// from what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace MIDALIA.Api.Server
{
    /// <summary>
    /// What a checklist or audit template (of the menu's lists, by its id) sets for the checklists
    /// made from it.
    /// </summary>
    public class SeedCheckTemplate
    {
        /// <summary>
        /// "checklists" or "audits".
        /// </summary>
        public string Kind { get; set; }

        public int TemplateId { get; set; }

        public ScoreTypeEnum ScoreType { get; set; }

        public int MinScore { get; set; }

        public int MaxScore { get; set; }

        public bool IsSignatureRequired { get; set; }

        public bool IsDoubleSignatureRequired { get; set; }

        public List<string> OpenFields { get; set; } = new List<string>();

        public List<MIDALIA.Api.Models.Tags.Tag> Tags { get; set; } = new List<MIDALIA.Api.Models.Tags.Tag>();

        public List<ChecklistItem> Items { get; set; } = new List<ChecklistItem>();
    }

    public static class Checks
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            var checklists = data.Checklists;
            var nextId = 0;

            IResult Authorized(HttpRequest request, Func<SeedUser, IResult> result)
            {
                var current = user(request);
                if (current == null)
                    return Results.Unauthorized();
                lock (checklists)
                    return result(current);
            }

            Checklist Find(string kind, int id) =>
                checklists.FirstOrDefault(c => c.Id == id && data.CheckTemplates.Any(t => t.Kind == kind && t.TemplateId == c.TemplateId));

            app.MapPost("/api/{kind:regex(^(checklists|audits)$)}", (HttpRequest request, string kind, int templateId, int areaId) => Authorized(request, current =>
            {
                var template = data.CheckTemplates.FirstOrDefault(t => t.Kind == kind && t.TemplateId == templateId);
                var listed = kind == "audits"
                    ? data.AuditTemplates.Where(t => t.Id == templateId).Select(t => (t.Name, t.Picture)).FirstOrDefault()
                    : data.ChecklistTemplates.Where(t => t.Id == templateId).Select(t => (t.Name, t.Picture)).FirstOrDefault();
                if (template == null || listed.Name == null)
                    return Results.NotFound();
                var checklist = new Checklist
                {
                    Id = ++nextId,
                    TemplateId = templateId,
                    Name = listed.Name,
                    Picture = listed.Picture,
                    AreaId = areaId,
                    CreatedBy = current.FullName,
                    LastChange = DateTime.UtcNow,
                    ScoreType = template.ScoreType,
                    MinScore = template.MinScore,
                    MaxScore = template.MaxScore,
                    IsSignatureRequired = template.IsSignatureRequired,
                    IsDoubleSignatureRequired = template.IsDoubleSignatureRequired,
                    Tags = template.Tags,
                    Items = template.Items.Select(i => new ChecklistItem { Id = i.Id, Name = i.Name, Description = i.Description, Picture = i.Picture, Tags = i.Tags }).ToList(),
                    OpenFields = template.OpenFields.Select((name, i) => new OpenField { Id = i + 1, Name = name }).ToList()
                };
                checklists.Add(checklist);
                return Results.Ok(checklist);
            }));

            app.MapGet("/api/{kind:regex(^(checklists|audits)$)}/incomplete", (HttpRequest request, string kind, int templateId, int areaId) => Authorized(request, current =>
                Results.Ok(checklists.Where(c => c.TemplateId == templateId && c.AreaId == areaId && c.SignedAt == null && Find(kind, c.Id) != null).ToList())));

            app.MapGet("/api/{kind:regex(^(checklists|audits)$)}/completed", (HttpRequest request, string kind, int areaId) => Authorized(request, current =>
                Results.Ok(checklists.Where(c => c.AreaId == areaId && c.SignedAt != null && Find(kind, c.Id) != null).OrderByDescending(c => c.SignedAt).ToList())));

            app.MapGet("/api/{kind:regex(^(checklists|audits)$)}/{id:int}", (HttpRequest request, string kind, int id) => Authorized(request, current =>
                Find(kind, id) is Checklist checklist ? Results.Ok(checklist) : Results.NotFound()));

            app.MapPost("/api/{kind:regex(^(checklists|audits)$)}/{id:int}/answers", (HttpRequest request, string kind, int id, ChecklistAnswer answer) => Authorized(request, current =>
            {
                var checklist = Find(kind, id);
                var item = checklist?.Items.FirstOrDefault(i => i.Id == answer.ItemId);
                if (item == null)
                    return Results.NotFound();
                if (checklist.SignedAt != null)
                    return Results.Conflict();
                item.Status = answer.Status;
                item.Score = answer.Score;
                checklist.TotalScore = answer.TotalScore;
                checklist.LastChange = DateTime.UtcNow;
                return Results.Ok(checklist);
            }));

            app.MapPost("/api/{kind:regex(^(checklists|audits)$)}/{id:int}/items/{itemId:int}/comment", (HttpRequest request, string kind, int id, int itemId, TaskComment comment) => Authorized(request, current =>
            {
                var item = Find(kind, id)?.Items.FirstOrDefault(i => i.Id == itemId);
                if (item == null)
                    return Results.NotFound();
                comment.CreatedBy = current.FullName;
                comment.CreatedAt = DateTime.UtcNow;
                item.Comment = comment;
                return Results.Ok(comment);
            }));

            app.MapPut("/api/{kind:regex(^(checklists|audits)$)}/{id:int}/openfields", (HttpRequest request, string kind, int id, List<OpenField> fields) => Authorized(request, current =>
            {
                var checklist = Find(kind, id);
                if (checklist == null)
                    return Results.NotFound();
                foreach (var field in fields)
                {
                    var stored = checklist.OpenFields.FirstOrDefault(f => f.Id == field.Id);
                    if (stored != null)
                        stored.Value = field.Value;
                }
                checklist.LastChange = DateTime.UtcNow;
                return Results.Ok(checklist);
            }));

            app.MapGet("/api/{kind:regex(^(checklists|audits)$)}/{id:int}/cosigners", (HttpRequest request, string kind, int id) => Authorized(request, current =>
                Results.Ok(data.Users.Where(u => u.Id != current.Id).Select(u => new { u.Id, u.Username, u.FullName }).ToList())));

            app.MapPost("/api/{kind:regex(^(checklists|audits)$)}/{id:int}/sign", (HttpRequest request, string kind, int id, List<Signature> signatures) => Authorized(request, current =>
            {
                var checklist = Find(kind, id);
                if (checklist == null)
                    return Results.NotFound();
                if (checklist.SignedAt != null || checklist.Items.Any(i => i.Status == TaskStatusEnum.Todo))
                    return Results.Conflict();
                checklist.SignedAt = DateTime.UtcNow;
                checklist.Signatures = signatures.Select(s => new Signature { SignedBy = s.SignedBy, SignedAt = checklist.SignedAt.Value }).ToList();
                return Results.Ok(checklist);
            }));

            app.MapGet("/api/{kind:regex(^(checklists|audits)$)}/{id:int}/pdf", (HttpRequest request, string kind, int id) => Authorized(request, current =>
                Find(kind, id) is Checklist checklist && checklist.SignedAt != null ? Results.File(Pdf(checklist), "application/pdf") : Results.NotFound()));
        }

        /// <summary>
        /// The signed checklist on A4 pages: its name, open fields, each item with its answer,
        /// the total where it scores, and who signed when; a new page when one is full.
        /// </summary>
        private static byte[] Pdf(Checklist checklist)
        {
            var lines = new List<string> { checklist.Name, string.Empty };
            lines.AddRange(checklist.OpenFields.Select(f => $"{f.Name}: {f.Value}"));
            lines.AddRange(checklist.Items.Select(i => $"{i.Name}: {(checklist.ScoreType == ScoreTypeEnum.Score && i.Score.HasValue ? i.Score.ToString() : i.Status.ToString())}"));
            if (checklist.ScoreType == ScoreTypeEnum.Score)
                lines.Add($"Score: {checklist.TotalScore}%");
            lines.AddRange(checklist.Signatures.Select(s => $"Signed by {s.SignedBy} at {s.SignedAt:yyyy-MM-dd HH:mm} UTC"));
            return Pdf(lines);
        }

        /// <summary>
        /// The lines on A4 pages, a new page when one is full.
        /// </summary>
        internal static byte[] Pdf(List<string> lines)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            PdfPageBuilder page = null;
            var y = 0d;
            foreach (var line in lines)
            {
                if (page == null || y < 50)
                {
                    page = builder.AddPage(PageSize.A4);
                    y = 800;
                }
                page.AddText(line, 12, new PdfPoint(50, y), font);
                y -= 20;
            }
            return builder.Build();
        }
    }
}
