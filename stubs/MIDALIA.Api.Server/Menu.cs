// Stand-in for the app's server: the lists of the menu's areas (checklist templates, audit
// templates, actions) of a work area, and resolving an action, on the seeded in-memory data.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace MIDALIA.Api.Server
{
    public static class Menu
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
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
