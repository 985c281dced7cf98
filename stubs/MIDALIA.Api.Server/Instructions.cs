// Stand-in for the app's server, its work instructions: each area's instructions with their
// items, and the steps of each task template.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Instructions;

namespace MIDALIA.Api.Server
{
    public class SeedInstruction : WorkInstruction
    {
        public List<WorkInstructionItem> Items { get; set; } = new List<WorkInstructionItem>();
    }

    public static class InstructionEndpoints
    {
        public static void Map(WebApplication app, SeedData data, System.Func<HttpRequest, SeedUser> user)
        {
            app.MapGet("/api/instructions", (HttpRequest request, int areaId, int? templateId) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.Instructions
                    .Where(i => i.AreaId == areaId && (templateId == null || i.TemplateIds.Contains(templateId.Value)))
                    .Select(i => new WorkInstruction { Id = i.Id, AreaId = i.AreaId, Name = i.Name, Description = i.Description, Picture = i.Picture, TemplateIds = i.TemplateIds, Tags = i.Tags })
                    .ToList()));

            app.MapGet("/api/instructions/{id}/items", (HttpRequest request, int id) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                var instruction = data.Instructions.FirstOrDefault(i => i.Id == id);
                return instruction == null ? Results.NotFound() : Results.Ok(instruction.Items);
            });

            app.MapGet("/api/steps", (HttpRequest request, int templateId) =>
                user(request) == null ? Results.Unauthorized() : Results.Ok(data.Steps.Where(s => s.TemplateId == templateId).OrderBy(s => s.Index).ToList()));
        }
    }
}
