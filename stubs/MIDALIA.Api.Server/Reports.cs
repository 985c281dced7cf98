// Stand-in for the app's server, its reports: the figures of a work area counted from the stored
// tasks, signed checklists and actions, and the action report's bars.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Actions;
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

            app.MapGet("/api/reports/actions/grid", (HttpRequest request, int areaId) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Actions)
                {
                    var actions = data.Actions.Where(a => a.AreaId == areaId).ToList();
                    return Results.Ok(new ReportingGridCount
                    {
                        CountOp = actions.Count(a => !a.IsResolved && a.DueDate.Date >= DateTime.Today),
                        CountExp = actions.Count(a => !a.IsResolved && a.DueDate.Date < DateTime.Today),
                        CountClo = actions.Count(a => a.IsResolved)
                    });
                }
            });

            app.MapGet("/api/reports/actions/numbers", (HttpRequest request, int areaId) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Actions)
                    return Results.Ok(new ReportingNumberCounts
                    {
                        OverdueCount = data.Actions.Count(a => a.AreaId == areaId && !a.IsResolved && a.DueDate.Date < DateTime.Today),
                        ClosedCount = data.Actions.Count(a => a.AreaId == areaId && a.IsResolved)
                    });
            });

            // The area's actions due from..to in bars by day, week (from Monday) or month, each
            // period shown even when empty; or by creator or by status.
            app.MapGet("/api/reports/actions", (HttpRequest request, int areaId, DateTime from, DateTime to, string groupBy) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                List<ActionItem> actions;
                lock (data.Actions)
                    actions = data.Actions.Where(a => a.AreaId == areaId && a.DueDate.Date >= from.Date && a.DueDate.Date <= to.Date).ToList();
                var periods = new List<(string Name, Func<ActionItem, bool> Holds)>();
                switch (groupBy)
                {
                    case "creator":
                        periods.AddRange(actions.Select(a => a.CreatedBy).Distinct().OrderBy(n => n).Select(n => (n, (Func<ActionItem, bool>)(a => a.CreatedBy == n))));
                        break;
                    case "status":
                        periods.Add(("Open", a => !a.IsResolved && a.DueDate.Date >= DateTime.Today));
                        periods.Add(("Overdue", a => !a.IsResolved && a.DueDate.Date < DateTime.Today));
                        periods.Add(("Closed", a => a.IsResolved));
                        break;
                    default:
                        for (var start = groupBy == "week" ? from.Date.AddDays(-(((int)from.DayOfWeek + 6) % 7)) : from.Date; start <= to.Date;)
                        {
                            var end = groupBy == "month" ? start.AddMonths(1) : start.AddDays(groupBy == "week" ? 7 : 1);
                            var (first, next) = (start, end);
                            periods.Add((start.ToString(groupBy == "month" ? "MMM" : groupBy == "week" ? "dd/MM" : "ddd", CultureInfo.InvariantCulture),
                                a => a.DueDate.Date >= first && a.DueDate.Date < next));
                            start = end;
                        }
                        break;
                }
                return Results.Ok(periods.Select(p =>
                {
                    var held = actions.Where(p.Holds).ToList();
                    return new ActionReportCount { Name = p.Name, Resolved = held.Count(a => a.IsResolved), Unresolved = held.Count(a => !a.IsResolved), ActionIds = held.Select(a => a.Id).ToList() };
                }).ToList());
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
