// Stand-in for the server's profile, password and factory-updates feed calls, on the in-memory
// data of Program.cs: the profile and photo of the logged-in user, the password change, and the
// posts of a work area with their comments and likes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MIDALIA.Api.Models.Authentication;
using MIDALIA.Api.Models.SiteBlogs;
using MIDALIA.Api.Models.Users;

namespace MIDALIA.Api.Server
{
    public static class Feed
    {
        public static void Map(WebApplication app, SeedData data, Func<HttpRequest, SeedUser> user)
        {
            var pictures = new ConcurrentDictionary<int, byte[]>();
            var gate = new object();
            UserProfile Profile(SeedUser u) => data.Profiles.First(p => p.Id == u.Id);

            app.MapGet("/api/profile", (HttpRequest request) =>
                user(request) is SeedUser u ? Results.Ok(Profile(u)) : Results.Unauthorized());

            app.MapPut("/api/profile", (HttpRequest request, UserProfile changed) =>
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                var profile = Profile(u);
                profile.FirstName = changed.FirstName;
                profile.LastName = changed.LastName;
                profile.Email = changed.Email;
                u.FullName = $"{changed.FirstName} {changed.LastName}";
                return Results.Ok(profile);
            });

            app.MapPut("/api/profile/picture", async (HttpRequest request) =>
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                using var bytes = new MemoryStream();
                await request.Body.CopyToAsync(bytes);
                pictures[u.Id] = bytes.ToArray();
                Profile(u).Picture = $"api/profile/picture/{u.Id}";
                return Results.Ok();
            });

            app.MapGet("/api/profile/picture/{id}", (int id) =>
                pictures.TryGetValue(id, out var bytes) ? Results.File(bytes, "image/png") : Results.NotFound());

            app.MapPost("/api/authentication/changepassword", (HttpRequest request, ChangePasswordModel change) =>
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                if (change.OldPassword != u.Password || string.IsNullOrEmpty(change.NewPassword))
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                u.Password = change.NewPassword;
                return Results.Ok();
            });

            // Each item carries its author's and likers' names and pictures as they are now.
            SiteBlogItem Show(SiteBlogItem item)
            {
                var author = data.Profiles.First(p => p.Id == item.UserId);
                item.Username = $"{author.FirstName} {author.LastName}";
                item.UserPicture = author.Picture;
                foreach (var like in item.Likes)
                {
                    var liker = data.Profiles.First(p => p.Id == like.UserId);
                    like.FullName = $"{liker.FirstName} {liker.LastName}";
                    like.Picture = liker.Picture;
                }

                return item;
            }

            app.MapGet("/api/feed", (HttpRequest request, int areaId) =>
            {
                if (user(request) == null)
                    return Results.Unauthorized();
                lock (gate)
                    return Results.Ok(data.Posts.Where(p => p.AreaId == areaId).Select(Show).ToList());
            });

            app.MapGet("/api/feed/stats", (HttpRequest request, int areaId) =>
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                lock (gate)
                {
                    var area = data.Posts.Where(p => p.AreaId == areaId).ToList();
                    return Results.Ok(new
                    {
                        MyPostsTotal = area.Count(p => p.UserId == u.Id && p.ParentId == null),
                        MyCommentsTotal = area.Count(p => p.UserId == u.Id && p.ParentId != null),
                        MyLikesTotal = area.Count(p => p.Likes.Any(l => l.UserId == u.Id)),
                    });
                }
            });

            app.MapPost("/api/feed", (HttpRequest request, SiteBlogItem item) =>
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                lock (gate)
                {
                    var stored = new SiteBlogItem
                    {
                        Id = data.Posts.Select(p => p.Id).DefaultIfEmpty().Max() + 1,
                        AreaId = item.AreaId,
                        ParentId = item.ParentId,
                        UserId = u.Id,
                        Title = item.Title,
                        Description = item.Description,
                        CreatedAt = DateTime.UtcNow,
                    };
                    data.Posts.Add(stored);
                    return Results.Ok(Show(stored));
                }
            });

            // Changing or deleting an item is for its author; deleting a post deletes its comments.
            SiteBlogItem Own(SeedUser u, int id) => data.Posts.FirstOrDefault(p => p.Id == id && p.UserId == u?.Id);

            app.MapPut("/api/feed/{id}", (HttpRequest request, int id, SiteBlogItem changed) =>
            {
                lock (gate)
                {
                    if (!(Own(user(request), id) is SiteBlogItem item))
                        return Results.NotFound();
                    item.Title = changed.Title;
                    item.Description = changed.Description;
                    return Results.Ok(Show(item));
                }
            });

            app.MapDelete("/api/feed/{id}", (HttpRequest request, int id) =>
            {
                lock (gate)
                {
                    if (Own(user(request), id) == null)
                        return Results.NotFound();
                    data.Posts.RemoveAll(p => p.Id == id || p.ParentId == id);
                    return Results.Ok();
                }
            });

            IResult Like(HttpRequest request, int id, bool like)
            {
                if (!(user(request) is SeedUser u))
                    return Results.Unauthorized();
                lock (gate)
                {
                    if (!(data.Posts.FirstOrDefault(p => p.Id == id) is SiteBlogItem item))
                        return Results.NotFound();
                    item.Likes.RemoveAll(l => l.UserId == u.Id);
                    if (like)
                        item.Likes.Add(new SiteBlogLike { UserId = u.Id });
                    return Results.Ok();
                }
            }

            app.MapPost("/api/feed/{id}/like", (HttpRequest request, int id) => Like(request, id, true));
            app.MapDelete("/api/feed/{id}/like", (HttpRequest request, int id) => Like(request, id, false));
        }
    }
}
