// Stand-in for the app's server, its task templates: the templates with the counts of
// their tasks, a template's changes stored (its tasks take the new name, and a changed rule plans its
// tasks of the next four weeks again), a template's steps stored, and uploaded pictures kept.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Instructions;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Api.Server
{
    public static class TaskTemplateEndpoints
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            var media = new ConcurrentDictionary<string, byte[]>();

            TaskTemplate WithCounts(TaskTemplate t)
            {
                var tasks = data.Tasks.Where(task => task.TemplateId == t.Id).ToList();
                t.DueCount = tasks.Count(task => task.Status == TaskStatusEnum.Todo);
                t.DoneCount = tasks.Count - t.DueCount;
                t.StepsCount = data.Steps.Count(s => s.TemplateId == t.Id);
                return t;
            }

            app.MapGet("/api/shifts", (HttpRequest request) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.Shifts));

            app.MapGet("/api/tasktemplates", (HttpRequest request) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                    return Results.Ok(data.TaskTemplates.Select(WithCounts).ToList());
            });

            app.MapGet("/api/tasktemplates/{id}", (HttpRequest request, int id) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                {
                    var template = data.TaskTemplates.FirstOrDefault(t => t.Id == id);
                    return template == null ? Results.NotFound() : Results.Ok(WithCounts(template));
                }
            });

            app.MapPut("/api/tasktemplates/{id}", (HttpRequest request, int id, TaskTemplate changed) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Tasks)
                {
                    var template = data.TaskTemplates.FirstOrDefault(t => t.Id == id);
                    if (template == null)
                        return Results.NotFound();
                    template.Name = changed.Name;
                    template.Description = changed.Description;
                    template.Picture = changed.Picture;
                    template.PlannedTime = changed.PlannedTime;
                    var replan = changed.Recurrency != null && JsonSerializer.Serialize(changed.Recurrency) != JsonSerializer.Serialize(template.Recurrency);
                    template.Recurrency = changed.Recurrency ?? template.Recurrency;
                    foreach (var task in data.Tasks.Where(t => t.TemplateId == id))
                    {
                        task.Name = template.Name;
                        task.Description = template.Description;
                        task.Picture = template.Picture;
                    }
                    if (replan)
                        Plan(data, template, DateTime.Now);
                    return Results.Ok(WithCounts(template));
                }
            });

            app.MapPut("/api/steps", (HttpRequest request, int templateId, List<Step> steps) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Steps)
                {
                    data.Steps.RemoveAll(s => s.TemplateId == templateId);
                    data.Steps.AddRange(steps.Select((s, i) => new Step { TemplateId = templateId, Index = i + 1, Description = s.Description, Picture = s.Picture, Video = s.Video }));
                }
                return Results.Ok();
            });

            app.MapPost("/api/media", async (HttpRequest request) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                using var bytes = new MemoryStream();
                await request.Body.CopyToAsync(bytes);
                var name = Guid.NewGuid().ToString("N") + ".png";
                media[name] = bytes.ToArray();
                return Results.Ok($"api/media/{name}");
            });

            app.MapGet("/api/media/{name}", (string name) =>
                media.TryGetValue(name, out var bytes) ? Results.File(bytes, "image/png") : Results.NotFound());
        }

        /// <summary>
        /// Replaces the template's tasks to do that are not yet due by those its rule gives from
        /// now for four weeks: one a shift it picks on the day, due at the shift's end, or one at
        /// the end of the first shift.
        /// </summary>
        private static void Plan(SeedData data, TaskTemplate template, DateTime now)
        {
            data.Tasks.RemoveAll(t => t.TemplateId == template.Id && t.Status == TaskStatusEnum.Todo && t.DueAt > now);
            var id = data.Tasks.Max(t => t.Id);
            foreach (var day in template.Recurrency.Dates(now, now.AddDays(28)))
            {
                var shifts = template.Recurrency.Type == RecurrencyTypeEnum.NoRecurrency || template.Recurrency.Type == RecurrencyTypeEnum.Shifts
                    ? data.Shifts.Where(s => template.Recurrency.Shifts.Any(p => p.Day == day.DayOfWeek && p.Shift == s.Number)).ToList()
                    : data.Shifts.Take(1).ToList();
                foreach (var shift in shifts)
                {
                    var due = day + shift.EndTime + (shift.EndTime <= shift.StartTime ? TimeSpan.FromDays(1) : TimeSpan.Zero);
                    if (due > now)
                        data.Tasks.Add(new SeedTask { Id = ++id, AreaId = template.AreaId, TemplateId = template.Id, Name = template.Name, Description = template.Description, Picture = template.Picture, DueAt = due, Status = TaskStatusEnum.Todo });
                }
            }
        }
    }
}
