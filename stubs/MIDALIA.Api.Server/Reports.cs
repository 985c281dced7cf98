// Stand-in for the app's server, its reports: the figures of a work area counted from the stored
// tasks, signed checklists and actions.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Reporting;

namespace MIDALIA.Api.Server
{
    public static class Reports
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            app.MapGet("/api/reports/overview", (HttpRequest request, int areaId) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                var now = DateTime.Now;
                var from = now.AddDays(-30);
                List<TaskStatusEnum> tasks;
                List<ChecklistItem> items;
                lock (data.Tasks)
                    tasks = data.Tasks.Where(t => t.AreaId == areaId && t.DueAt > from && t.DueAt <= now).Select(t => t.Status).ToList();
                var checklists = Signed(data, areaId, 0).Where(c => c.SignedAt > from.ToUniversalTime()).ToList();
                items = checklists.SelectMany(c => c.Items).ToList();
                lock (data.Actions)
                {
                    var actions = data.Actions.Where(a => a.AreaId == areaId).ToList();
                    return Results.Ok(new ReportOverview
                    {
                        TasksOk = tasks.Count(s => s == TaskStatusEnum.Ok),
                        TasksNotOk = tasks.Count(s => s == TaskStatusEnum.NotOk),
                        TasksSkipped = tasks.Count(s => s == TaskStatusEnum.Skipped),
                        TasksTodo = tasks.Count(s => s == TaskStatusEnum.Todo),
                        ChecklistsDone = checklists.Count,
                        ChecklistItemsOk = items.Count(i => i.Status == TaskStatusEnum.Ok),
                        ChecklistItemsNotOk = items.Count(i => i.Status == TaskStatusEnum.NotOk),
                        ActionsOpen = actions.Count(a => !a.IsResolved),
                        ActionsOverdue = actions.Count(a => !a.IsResolved && a.DueDate.Date < now.Date),
                        ActionsResolved = actions.Count(a => a.IsResolved)
                    });
                }
            });

            app.MapGet("/api/reports/checklists", (HttpRequest request, int areaId, int? templateId) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                var signed = Signed(data, areaId, templateId ?? 0);
                var report = new ChecklistReport
                {
                    Templates = data.ChecklistTemplates.Where(t => t.AreaId == areaId && (templateId ?? t.Id) == t.Id).Select(t =>
                    {
                        var done = signed.Where(c => c.TemplateId == t.Id).ToList();
                        var items = done.SelectMany(c => c.Items).ToList();
                        return new ChecklistTemplateReport
                        {
                            Name = t.Name,
                            Done = done.Count,
                            Ok = items.Count(i => i.Status == TaskStatusEnum.Ok),
                            NotOk = items.Count(i => i.Status == TaskStatusEnum.NotOk),
                            Skipped = items.Count(i => i.Status == TaskStatusEnum.Skipped),
                            Items = items.GroupBy(i => i.Name).Select(g => new ChecklistItemReport
                            {
                                Name = g.Key,
                                Answered = g.Count(),
                                NotOk = g.Count(i => i.Status == TaskStatusEnum.NotOk)
                            }).ToList()
                        };
                    }).ToList()
                };
                lock (data.Actions)
                {
                    report.ActionCount = data.Actions.Count(a => a.AreaId == areaId);
                    report.ActionDoneCount = data.Actions.Count(a => a.AreaId == areaId && a.IsResolved);
                }
                return Results.Ok(report);
            });
        }

        /// <summary>
        /// The signed checklists of the area (of one template, or of all with templateId 0): those
        /// made from the area's checklist templates, not from its audit templates.
        /// </summary>
        private static List<Checklist> Signed(SeedData data, int areaId, int templateId)
        {
            lock (data.Checklists)
                return data.Checklists.Where(c => c.AreaId == areaId && c.SignedAt != null && (templateId == 0 || c.TemplateId == templateId)
                    && data.ChecklistTemplates.Any(t => t.AreaId == areaId && t.Id == c.TemplateId && t.Name == c.Name)).ToList();
        }
    }
}
