// Stand-in for the app's server and its sign-in: a small minimal API on loopback that keeps its
// data in memory, seeded from seed.json beside it. Sign-in checks the seeded users' passwords.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Actions;
using MIDALIA.Api.Models.Areas;
using MIDALIA.Api.Models.Audits;
using MIDALIA.Api.Models.Authentication;
using MIDALIA.Api.Models.SiteBlogs;
using MIDALIA.Api.Models.Users;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Api.Server
{
    public class SeedUser
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public MIDALIA.Api.Models.Enumerations.RoleTypeEnum Role { get; set; }
    }

    public class SeedData
    {
        public List<SeedUser> Users { get; set; } = new List<SeedUser>();
        public List<WorkArea> Areas { get; set; } = new List<WorkArea>();
        public List<SeedTask> Tasks { get; set; } = new List<SeedTask>();
        public List<SeedCheckTemplate> CheckTemplates { get; set; } = new List<SeedCheckTemplate>();
        public List<UserProfile> Profiles { get; set; } = new List<UserProfile>();
        public List<SiteBlogItem> Posts { get; set; } = new List<SiteBlogItem>();
        public List<MIDALIA.Api.Models.Tags.Tag> Tags { get; set; } = new List<MIDALIA.Api.Models.Tags.Tag>();
        public List<SeedInstruction> Instructions { get; set; } = new List<SeedInstruction>();
        public List<MIDALIA.Api.Models.Assessments.Assessment> Assessments { get; set; } = new List<MIDALIA.Api.Models.Assessments.Assessment>();
        public List<MIDALIA.Api.Models.Instructions.Step> Steps { get; set; } = new List<MIDALIA.Api.Models.Instructions.Step>();
        public List<ChecklistTemplate> ChecklistTemplates { get; set; } = new List<ChecklistTemplate>();
        public List<AuditTemplate> AuditTemplates { get; set; } = new List<AuditTemplate>();
        public List<ActionItem> Actions { get; set; } = new List<ActionItem>();
        public List<Checklist> Checklists { get; set; } = new List<Checklist>();
        public List<TaskTemplate> TaskTemplates { get; set; } = new List<TaskTemplate>();
        public List<Shift> Shifts { get; set; } = new List<Shift>();
    }

    public static class ServerApp
    {
        public static void Main(string[] args)
        {
            var app = Build(args);
            app.Run();
        }

        /// <summary>
        /// Builds the server on the address of --urls (default http://127.0.0.1:5080).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            var app = builder.Build();

            var seedPath = Path.Combine(AppContext.BaseDirectory, "seed.json");
            var data = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(seedPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true, Converters = { new JsonStringEnumConverter() } });
            var sessions = new ConcurrentDictionary<string, SeedUser>();

            SeedUser User(HttpRequest request)
            {
                var header = request.Headers.Authorization.ToString();
                return header.StartsWith("Bearer ") && sessions.TryGetValue(header.Substring(7), out var user) ? user : null;
            }

            app.MapPost("/api/authentication/login", (LoginModel login) =>
            {
                if (string.IsNullOrEmpty(login?.Username) || string.IsNullOrEmpty(login.Password))
                    return Results.BadRequest();
                var user = data.Users.FirstOrDefault(u => string.Equals(u.Username, login.Username, StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Password != login.Password)
                    return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                sessions[token] = user;
                return Results.Ok(new LoginResult { Token = token, UserId = user.Id, Username = user.Username, FullName = user.FullName, Role = user.Role });
            });

            app.MapGet("/api/areas", (HttpRequest request) =>
                User(request) == null ? Results.Unauthorized() : Results.Ok(data.Areas));

            Checks.Map(app, data, User);
            TaskEndpoints.Map(app, data, User);
            InstructionEndpoints.Map(app, data, User);
            AssessmentEndpoints.Map(app, data, User);

            app.MapGet("/api/time", () => Results.Ok(DateTime.UtcNow));

            app.MapGet("/media/{name}", (string name) =>
            {
                var path = Path.Combine(AppContext.BaseDirectory, "media", Path.GetFileName(name));
                return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
            });

            Feed.Map(app, data, User);
            Menu.Map(app, data, User);
            Reports.Map(app, data, User);
            TaskTemplateEndpoints.Map(app, data, User);

            return app;
        }
    }
}
