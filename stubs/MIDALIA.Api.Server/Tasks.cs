// Stand-in for the app's server, its tasks: each area's tasks, listed by period (the shifts run
// 06:00-14:00, 14:00-22:00 and 22:00-06:00), their statuses and scores stored, and the area's report figures
// counted from them. A task's comment is stored with its tags and the photos sent for it,
// and the values given to its properties. A task's action counts and the figures' are counted from
// the stored actions.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Actions;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Reporting;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Api.Server
{
    /// <summary>
    /// A seeded task: due DueHours after the start of the shift the server starts in.
    /// </summary>
    public class SeedTask : TaskItem
    {
        public double DueHours { get; set; }
    }

    public static class TaskEndpoints
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            var shiftStart = ShiftStart(DateTime.Now);
            foreach (var task in data.Tasks)
                task.DueAt = shiftStart.AddHours(task.DueHours);

            // The actions made for the tasks.
            List<ActionItem> ActionsOf(IEnumerable<TaskItem> tasks)
            {
                lock (data.Actions)
                    return data.Actions.Where(a => tasks.Any(t => t.Id == a.TaskId)).ToList();
            }

            // A task's actions are those of its template's tasks in its area, as its open-actions
            // page selects them: the open ones counted, and the done ones.
            TaskItem WithActions(TaskItem task)
            {
                var actions = ActionsOf(data.Tasks.Where(t => t.AreaId == task.AreaId && t.TemplateId == task.TemplateId));
                task.ActionsCount = actions.Count(a => !a.IsResolved);
                task.ActionsDoneCount = actions.Count(a => a.IsResolved);
                return task;
            }

            app.MapGet("/api/tasks", (HttpRequest request, int areaId, string period) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                IEnumerable<TaskItem> tasks = data.Tasks.Where(t => t.AreaId == areaId);
                if (!string.IsNullOrEmpty(period))
                    tasks = tasks.Where(InPeriod(period, DateTime.Now));
                lock (data.Tasks)
                    return Results.Ok(tasks.OrderBy(t => t.DueAt).Select(WithActions).ToList());
            });

            app.MapPost("/api/tasks/{id}/status", (HttpRequest request, int id, TaskStatusChange change) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                {
                    var task = data.Tasks.FirstOrDefault(t => t.Id == id);
                    if (task == null)
                        return Results.NotFound();
                    task.Status = change.Status;
                    task.MarkedAt = change.Status == TaskStatusEnum.Todo ? null : DateTime.Now;
                    task.SkipReason = change.Status == TaskStatusEnum.Skipped ? change.Reason : null;
                    if (change.RemovePictureProof)
                        task.PictureProof = null;
                    return Results.Ok(WithActions(task));
                }
            });

            app.MapPost("/api/tasks/{id}/score", (HttpRequest request, int id, int score, string pictureProof) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                {
                    var task = data.Tasks.FirstOrDefault(t => t.Id == id);
                    if (task == null)
                        return Results.NotFound();
                    task.Score = score;
                    if (!string.IsNullOrEmpty(pictureProof))
                        task.PictureProof = pictureProof;
                    return Results.Ok();
                }
            });

            var pictures = new List<byte[]>();

            app.MapGet("/api/tags", (HttpRequest request) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.Tags));

            app.MapPost("/api/tasks/{id}/properties/{propertyId}", (HttpRequest request, int id, int propertyId, TaskProperty value) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                {
                    var property = data.Tasks.FirstOrDefault(t => t.Id == id)?.Properties.FirstOrDefault(p => p.Id == propertyId);
                    if (property == null)
                        return Results.NotFound();
                    property.Value = value.Value;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/tasks/{id}/comment", (HttpRequest request, int id, TaskComment comment) =>
            {
                var author = user(request);
                if (author == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                {
                    var task = data.Tasks.FirstOrDefault(t => t.Id == id);
                    if (task == null)
                        return Results.NotFound();
                    comment.CreatedBy = author.FullName;
                    comment.CreatedAt = DateTime.UtcNow;
                    task.Comment = comment;
                    return Results.Ok(comment);
                }
            });

            app.MapPost("/api/tasks/comment/pictures", async (HttpRequest request) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                using var bytes = new System.IO.MemoryStream();
                await request.Body.CopyToAsync(bytes);
                lock (pictures)
                {
                    pictures.Add(bytes.ToArray());
                    return Results.Ok($"api/tasks/comment/pictures/{pictures.Count - 1}");
                }
            });

            app.MapGet("/api/tasks/comment/pictures/{n}", (int n) =>
            {
                lock (pictures)
                    return n >= 0 && n < pictures.Count ? Results.File(pictures[n], "image/png") : Results.NotFound();
            });

            app.MapGet("/api/reports/tasks", (HttpRequest request, int areaId) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                    return Results.Ok(data.Tasks.Where(t => t.AreaId == areaId).GroupBy(t => t.Name).Select(g => new TaskTemplateReport
                    {
                        Name = g.Key,
                        Ok = g.Count(t => t.Status == TaskStatusEnum.Ok),
                        NotOk = g.Count(t => t.Status == TaskStatusEnum.NotOk),
                        Skipped = g.Count(t => t.Status == TaskStatusEnum.Skipped),
                        Todo = g.Count(t => t.Status == TaskStatusEnum.Todo),
                        ActionCount = ActionsOf(g).Count,
                        ActionDoneCount = ActionsOf(g).Count(a => a.IsResolved)
                    }).ToList());
            });
        }

        private static DateTime ShiftStart(DateTime time) =>
            time.Hour >= 22 ? time.Date.AddHours(22) : time.Hour >= 14 ? time.Date.AddHours(14) : time.Hour >= 6 ? time.Date.AddHours(6) : time.Date.AddHours(-2);

        /// <summary>
        /// The tasks due in the period (shift, today, week and the ones before them), or, for
        /// overdue, the ones due before now and still to do.
        /// </summary>
        private static Func<TaskItem, bool> InPeriod(string period, DateTime now)
        {
            var shift = ShiftStart(now);
            var week = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            (DateTime From, DateTime To) range = period.ToLowerInvariant() switch
            {
                "shift" => (shift, shift.AddHours(8)),
                "previousshift" => (shift.AddHours(-8), shift),
                "today" => (now.Date, now.Date.AddDays(1)),
                "yesterday" => (now.Date.AddDays(-1), now.Date),
                "week" => (week, week.AddDays(7)),
                "previousweek" => (week.AddDays(-7), week),
                _ => (DateTime.MinValue, now)
            };
            if (period.ToLowerInvariant() == "overdue")
                return t => t.DueAt < now && t.Status == TaskStatusEnum.Todo;
            return t => t.DueAt >= range.From && t.DueAt < range.To;
        }
    }
}
