// Stand-in for the app's server: the lists of the menu's areas (checklist templates, audit
// templates, actions) of a work area, the users, and storing a new action with its photos or
// resolving one, on the seeded in-memory data.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using MIDALIA.Api.Models.Actions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace MIDALIA.Api.Server
{
    public static class Menu
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            var images = new ConcurrentDictionary<string, byte[]>();

            app.MapGet("/api/users", (HttpRequest request) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.Profiles));

            app.MapPost("/api/actions", (ActionItem action, HttpRequest request) =>
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                lock (data.Actions)
                {
                    action.Id = data.Actions.Max(a => a.Id) + 1;
                    action.CreatedById = u.Id;
                    action.CreatedBy = u.FullName;
                    action.IsResolved = false;
                    action.Images.Clear();
                    data.Actions.Add(action);
                    return Results.Ok(action);
                }
            });

            app.MapPut("/api/actions/{id}/images", async (int id, HttpRequest request) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                var action = data.Actions.FirstOrDefault(a => a.Id == id);
                if (action == null)
                    return Results.NotFound();
                using var bytes = new MemoryStream();
                await request.Body.CopyToAsync(bytes);
                var name = Guid.NewGuid().ToString("N");
                images[name] = bytes.ToArray();
                lock (data.Actions)
                    action.Images.Add($"api/actions/images/{name}");
                return Results.Ok();
            });

            app.MapGet("/api/actions/images/{name}", (string name) =>
                images.TryGetValue(name, out var bytes) ? Results.File(bytes, "image/png") : Results.NotFound());

            app.MapGet("/api/areas/{areaId}/checklisttemplates", (int areaId, HttpRequest request) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.ChecklistTemplates.Where(t => t.AreaId == areaId)));

            app.MapGet("/api/areas/{areaId}/audittemplates", (int areaId, HttpRequest request) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.AuditTemplates.Where(t => t.AreaId == areaId)));

            app.MapGet("/api/areas/{areaId}/actions", (int areaId, HttpRequest request) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Actions)
                    return Results.Ok(data.Actions.Where(a => a.AreaId == areaId).ToList());
            });

            app.MapPost("/api/actions/{id}/resolve", (int id, HttpRequest request) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (data.Actions)
                {
                    var action = data.Actions.FirstOrDefault(a => a.Id == id);
                    if (action == null)
                        return Results.NotFound();
                    action.IsResolved = true;
                    return Results.Ok();
                }
            });
        }
    }
}
