/*
 * Wraps the server's endpoints in one async method each, and every one goes through SendAsync.
 * SendAsync resolves the relative path against Settings.ServerUrl and adds a bearer token whenever
 * Settings.Token is set. Each method holds the response in a using, so it is disposed once read.
 * Methods that return a model pass the response to ReadAsync, which throws on a non-success status
 * and deserializes the JSON body; methods with no result only check the status. Request bodies are
 * JSON made by Newtonsoft, except file uploads, which send the file's raw bytes. LoginAsync
 * returns the token without storing it, so later calls authenticate only with whatever
 * Settings.Token holds. The checklist and audit calls read Settings.WorkAreaId at the moment they
 * are made.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System;
using MIDALIA.Api.Models.Actions;
using MIDALIA.Api.Models.Areas;
using MIDALIA.Api.Models.Assessments;
using MIDALIA.Api.Models.Audits;
using MIDALIA.Api.Models.Authentication;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Instructions;
using MIDALIA.Api.Models.Reporting;
using MIDALIA.Api.Models.SiteBlogs;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Api.Models.Users;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.Models.Steps;
using MIDALIA.Core.Models.Users;
using Newtonsoft.Json;

namespace MIDALIA.Core.ApiHandlers
{
    /// <summary>
    /// Calls the app's server at Settings.ServerUrl, with the token of the logged-in user.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// One client serves every call of this instance, so its connections are reused. No base
        /// address or default headers are set on it, because each request carries its full URI and
        /// its own Authorization header.
        /// </summary>
        private readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Returns null when the server refuses the username or password.
        /// </summary>
        public async Task<LoginResult> LoginAsync(string username, string password)
        {
            // While Settings.Token is null, SendAsync adds no Authorization header, so a first
            // login goes out without one.
            var body = JsonConvert.SerializeObject(new LoginModel { Username = username, Password = password });
            using var response = await SendAsync(HttpMethod.Post, "api/authentication/login", new StringContent(body, Encoding.UTF8, "application/json"));
            // Only 401 counts as wrong credentials and gives null. Any other failure status throws
            // from ReadAsync, so callers can tell a refused login from a failing server.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                return null;
            // The token is handed back, not kept; nothing here writes Settings.Token.
            return await ReadAsync<LoginResult>(response);
        }

        public async Task<List<WorkArea>> GetWorkAreasAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/areas");
            return await ReadAsync<List<WorkArea>>(response);
        }

        public async Task<DateTime> GetNetworkTimeAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/time");
            // Newtonsoft parses the JSON date string the server sends into a DateTime.
            return await ReadAsync<DateTime>(response);
        }

        /// <summary>
        /// Saves the server's file at path into Settings.MediaFolder and returns where it is.
        /// </summary>
        public async Task<string> DownloadMediaAsync(string path)
        {
            // path may be relative to ServerUrl or a full address; the Uri constructor in
            // SendAsync keeps an absolute one unchanged.
            using var response = await SendAsync(HttpMethod.Get, path);
            // The status is checked before anything touches the disk, so a failed download writes
            // no file.
            response.EnsureSuccessStatusCode();
            // This does nothing when the folder already exists.
            Directory.CreateDirectory(Settings.MediaFolder);
            // Only the last segment of path names the local file, so two server paths ending in
            // the same name share one file, and the later download replaces the earlier. For
            // example, media/a/photo.jpg is saved as photo.jpg inside MediaFolder.
            var file = Path.Combine(Settings.MediaFolder, Path.GetFileName(path));
            // The whole body is buffered in memory before it is written out.
            await File.WriteAllBytesAsync(file, await response.Content.ReadAsByteArrayAsync());
            return file;
        }

        // Checklists and audits: kind is "checklists" or "audits"; they start in the selected work area.

        public async Task<Checklist> StartChecklistAsync(string kind, int templateId)
        {
            // kind goes straight into the path, so "audits" calls api/audits. The area is whatever
            // Settings.WorkAreaId holds when the call is made.
            using var response = await SendAsync(HttpMethod.Post, $"api/{kind}?templateId={templateId}&areaId={Settings.WorkAreaId}");
            return await ReadAsync<Checklist>(response);
        }

        public async Task<Checklist> GetChecklistAsync(string kind, int id)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/{kind}/{id}");
            return await ReadAsync<Checklist>(response);
        }

        /// <summary>
        /// The template's started, unsigned checklists of the selected work area.
        /// </summary>
        public async Task<List<Checklist>> GetIncompleteChecklistsAsync(string kind, int templateId)
        {
            // The template and the current work area both travel in the query string.
            using var response = await SendAsync(HttpMethod.Get, $"api/{kind}/incomplete?templateId={templateId}&areaId={Settings.WorkAreaId}");
            return await ReadAsync<List<Checklist>>(response);
        }

        /// <summary>
        /// The signed ones of the selected work area, the latest first.
        /// </summary>
        public async Task<List<Checklist>> GetCompletedChecklistsAsync(string kind)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/{kind}/completed?areaId={Settings.WorkAreaId}");
            return await ReadAsync<List<Checklist>>(response);
        }

        public async Task<Checklist> SaveAnswerAsync(string kind, int id, ChecklistAnswer answer)
        {
            // The answer goes as a JSON body, and the server's copy of the whole checklist comes
            // back rather than just the one item.
            using var response = await SendAsync(HttpMethod.Post, $"api/{kind}/{id}/answers", Json(answer));
            return await ReadAsync<Checklist>(response);
        }

        public async Task<TaskComment> SaveChecklistCommentAsync(string kind, int id, int itemId, TaskComment comment)
        {
            using var response = await SendAsync(HttpMethod.Post, $"api/{kind}/{id}/items/{itemId}/comment", Json(comment));
            return await ReadAsync<TaskComment>(response);
        }

        public async Task<Checklist> SaveOpenFieldsAsync(string kind, int id, List<OpenField> fields)
        {
            using var response = await SendAsync(HttpMethod.Put, $"api/{kind}/{id}/openfields", Json(fields));
            // PUT replaces the open fields with the full list sent in one body.
            return await ReadAsync<Checklist>(response);
        }

        public async Task<List<UserProfileModel>> GetCoSignersAsync(string kind, int id)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/{kind}/{id}/cosigners");
            return await ReadAsync<List<UserProfileModel>>(response);
        }

        public async Task<Checklist> SignChecklistAsync(string kind, int id, List<Signature> signatures)
        {
            // The signatures go as a JSON array, and the checklist comes back as the server
            // answers after signing.
            using var response = await SendAsync(HttpMethod.Post, $"api/{kind}/{id}/sign", Json(signatures));
            return await ReadAsync<Checklist>(response);
        }

        public async Task<byte[]> GetChecklistPdfAsync(string kind, int id)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/{kind}/{id}/pdf");
            // The PDF is returned as raw bytes, with no JSON decoding.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// This is the shared JSON body helper. LoginAsync, SetTaskStatusAsync,
        /// ScoreAssessmentItemAsync and SignAssessmentAsync build the same UTF-8 application/json
        /// content inline instead.
        /// </summary>
        private static StringContent Json(object value) => new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");

        // Profile, password and the factory-updates feed.

        public async Task<UserProfile> GetProfileAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/profile");
            return await ReadAsync<UserProfile>(response);
        }

        public async Task UpdateProfileAsync(UserProfile profile)
        {
            using var response = await SendAsync(HttpMethod.Put, "api/profile", Json(profile));
            // No body is read back; only the success status is checked.
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Sends the photo file as the user's picture.
        /// </summary>
        public async Task UploadProfilePictureAsync(string file)
        {
            // The file is read whole into memory and sent as raw bytes, with no content type set.
            using var response = await SendAsync(HttpMethod.Put, "api/profile/picture", new ByteArrayContent(await File.ReadAllBytesAsync(file)));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Returns false when the server refuses the old password.
        /// </summary>
        public async Task<bool> ChangePasswordAsync(string oldPassword, string newPassword)
        {
            using var response = await SendAsync(HttpMethod.Post, "api/authentication/changepassword", Json(new ChangePasswordModel { OldPassword = oldPassword, NewPassword = newPassword }));
            // 403 means the old password was refused and gives false. Any other failure status
            // throws on the next check, so true comes back only on success.
            if (response.StatusCode == HttpStatusCode.Forbidden)
                return false;
            response.EnsureSuccessStatusCode();
            return true;
        }

        /// <summary>
        /// The posts of the area and their comments.
        /// </summary>
        public async Task<List<FeedMessageItem>> GetFeedAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/feed?areaId={areaId}");
            return await ReadAsync<List<FeedMessageItem>>(response);
        }

        public async Task<MyEzFeedStats> GetFeedStatsAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/feed/stats?areaId={areaId}");
            return await ReadAsync<MyEzFeedStats>(response);
        }

        /// <summary>
        /// Stores a new post or comment (Id 0), or the changed text of one.
        /// </summary>
        public async Task SaveFeedItemAsync(SiteBlogItem item)
        {
            // Only id, area, parent, title and description are copied into the body. The author,
            // date, sticky flag and likes of item go at their defaults.
            var body = Json(new SiteBlogItem { Id = item.Id, AreaId = item.AreaId, ParentId = item.ParentId, Title = item.Title, Description = item.Description });
            // Id 0 marks a new item and POSTs it to api/feed; any other id PUTs to that item's own
            // address. A new comment differs from a new post only by its ParentId.
            using var response = item.Id == 0 ? await SendAsync(HttpMethod.Post, "api/feed", body) : await SendAsync(HttpMethod.Put, $"api/feed/{item.Id}", body);
            response.EnsureSuccessStatusCode();
        }

        public async Task DeleteFeedItemAsync(int id)
        {
            using var response = await SendAsync(HttpMethod.Delete, $"api/feed/{id}");
            response.EnsureSuccessStatusCode();
        }

        public async Task LikeFeedItemAsync(int id, bool like)
        {
            // Both directions use one address: POST adds the like and DELETE removes it.
            using var response = await SendAsync(like ? HttpMethod.Post : HttpMethod.Delete, $"api/feed/{id}/like");
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The area's tasks due in the period (shift, today, week, overdue, previousshift,
        /// yesterday, previousweek), or all of them.
        /// </summary>
        public async Task<List<TaskItem>> GetTasksAsync(int areaId, string period = null)
        {
            // A null period still sends the key, as "period=" with an empty value.
            using var response = await SendAsync(HttpMethod.Get, $"api/tasks?areaId={areaId}&period={period}");
            return await ReadAsync<List<TaskItem>>(response);
        }

        public async Task<TaskItem> SetTaskStatusAsync(int taskId, TaskStatusChange change)
        {
            var body = JsonConvert.SerializeObject(change);
            // The returned task is the server's copy after the status change.
            using var response = await SendAsync(HttpMethod.Post, $"api/tasks/{taskId}/status", new StringContent(body, Encoding.UTF8, "application/json"));
            return await ReadAsync<TaskItem>(response);
        }

        /// <summary>
        /// Stores the task's score, and the picture proof sent with it where one was taken.
        /// </summary>
        public async Task SetTaskScoreAsync(int taskId, int score, string pictureProof)
        {
            // Both values travel in the query string, not in a body. A null pictureProof
            // interpolates as an empty value.
            using var response = await SendAsync(HttpMethod.Post, $"api/tasks/{taskId}/score?score={score}&pictureProof={pictureProof}");
            response.EnsureSuccessStatusCode();
        }

        public async Task SetTaskPropertyAsync(int taskId, TaskProperty property)
        {
            // The property's own Id picks the address, and the whole property, its Value included,
            // is the body.
            using var response = await SendAsync(HttpMethod.Post, $"api/tasks/{taskId}/properties/{property.Id}", Json(property));
            response.EnsureSuccessStatusCode();
        }

        public async Task<TaskComment> SaveTaskCommentAsync(int taskId, TaskComment comment)
        {
            using var response = await SendAsync(HttpMethod.Post, $"api/tasks/{taskId}/comment", Json(comment));
            return await ReadAsync<TaskComment>(response);
        }

        /// <summary>
        /// Sends the photo file for a task's comment and returns its address on the server.
        /// </summary>
        public async Task<string> UploadTaskCommentPictureAsync(string file)
        {
            using var response = await SendAsync(HttpMethod.Post, "api/tasks/comment/pictures", new ByteArrayContent(await File.ReadAllBytesAsync(file)));
            // The server answers with a JSON string, which is deserialized into the address
            // returned.
            return await ReadAsync<string>(response);
        }

        public async Task<List<Tag>> GetTagsAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/tags");
            return await ReadAsync<List<Tag>>(response);
        }

        public async Task<List<TaskTemplateReport>> GetTaskReportAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/reports/tasks?areaId={areaId}");
            return await ReadAsync<List<TaskTemplateReport>>(response);
        }

        /// <summary>
        /// The area's work instructions; with a template id, those that explain its tasks.
        /// </summary>
        public async Task<List<InstructionsModel>> GetInstructionsAsync(int areaId, int? templateId = null)
        {
            // Appending null to a string leaves it unchanged, so without a template id the query
            // holds only the area.
            using var response = await SendAsync(HttpMethod.Get, $"api/instructions?areaId={areaId}" + (templateId == null ? null : $"&templateId={templateId}"));
            return await ReadAsync<List<InstructionsModel>>(response);
        }

        public async Task<List<InstructionItem>> GetInstructionItemsAsync(int instructionId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/instructions/{instructionId}/items");
            return await ReadAsync<List<InstructionItem>>(response);
        }

        public async Task<List<AssessmentsModel>> GetAssessmentsAsync(int areaId, bool completed)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/assessments?areaId={areaId}&completed={completed}");
            return await ReadAsync<List<AssessmentsModel>>(response);
        }

        public async Task<AssessmentsModel> GetAssessmentAsync(int id)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/assessments/{id}");
            return await ReadAsync<AssessmentsModel>(response);
        }

        public async Task ScoreAssessmentItemAsync(int assessmentId, int itemId, int score)
        {
            var body = JsonConvert.SerializeObject(new AssessmentScore { ItemId = itemId, Score = score });
            // Only the success status is checked; nothing is read back.
            using var response = await SendAsync(HttpMethod.Post, $"api/assessments/{assessmentId}/scores", new StringContent(body, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Signs the assessment by the signers (the assessor first) for the assessed, which
        /// completes it.
        /// </summary>
        public async Task<AssessmentsModel> SignAssessmentAsync(int assessmentId, string completedFor, List<Signature> signatures)
        {
            // Only CompletedFor and Signatures are set. Every other field of the Assessment goes
            // at its default: Id 0, scores 0, and empty tag and instruction lists.
            var body = JsonConvert.SerializeObject(new Assessment { CompletedFor = completedFor, Signatures = signatures });
            using var response = await SendAsync(HttpMethod.Post, $"api/assessments/{assessmentId}/sign", new StringContent(body, Encoding.UTF8, "application/json"));
            return await ReadAsync<AssessmentsModel>(response);
        }

        public async Task<List<StepModel>> GetStepsAsync(int templateId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/steps?templateId={templateId}");
            return await ReadAsync<List<StepModel>>(response);
        }

        public async Task<List<ChecklistTemplate>> GetChecklistTemplatesAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/areas/{areaId}/checklisttemplates");
            return await ReadAsync<List<ChecklistTemplate>>(response);
        }

        public async Task<List<AuditTemplate>> GetAuditTemplatesAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/areas/{areaId}/audittemplates");
            return await ReadAsync<List<AuditTemplate>>(response);
        }

        public async Task<List<ActionItem>> GetActionsAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/areas/{areaId}/actions");
            return await ReadAsync<List<ActionItem>>(response);
        }

        public async Task ResolveActionAsync(int actionId)
        {
            using var response = await SendAsync(HttpMethod.Post, $"api/actions/{actionId}/resolve");
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Stores the new action and returns it as stored, with its id.
        /// </summary>
        public async Task<ActionItem> AddActionAsync(ActionItem action)
        {
            using var response = await SendAsync(HttpMethod.Post, "api/actions", Json(action));
            return await ReadAsync<ActionItem>(response);
        }

        public async Task AddActionImageAsync(int actionId, string file)
        {
            using var response = await SendAsync(HttpMethod.Put, $"api/actions/{actionId}/images", new ByteArrayContent(await File.ReadAllBytesAsync(file)));
            response.EnsureSuccessStatusCode();
        }

        public async Task<List<UserProfile>> GetUsersAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/users");
            return await ReadAsync<List<UserProfile>>(response);
        }

        private Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent content = null)
        {
            // Resolution follows the standard Uri rules. When ServerUrl ends in a slash, the path
            // is added after its last segment; without the slash, that last segment is replaced by
            // the path. A path that is already absolute replaces the base entirely.
            var request = new HttpRequestMessage(method, new Uri(new Uri(Settings.ServerUrl), path)) { Content = content };
            // The token is checked per request, so a token set or cleared in Settings applies from
            // the next call on.
            if (Settings.Token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            // HttpClient returns the response for any status. Only network failures throw here;
            // status checks are left to each caller.
            return http.SendAsync(request);
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            // Throws HttpRequestException on any non-2xx status before the body is read, so no
            // model is ever built from an error body.
            response.EnsureSuccessStatusCode();
            // A JSON body of null yields null, or the default value for a value type.
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        // Reports: the figures the server counts for a work area.

        public async Task<ReportOverview> GetReportOverviewAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/reports/overview?areaId={areaId}");
            return await ReadAsync<ReportOverview>(response);
        }

        /// <summary>
        /// The area's checklist report; with a template id, that template's alone.
        /// </summary>
        public async Task<ChecklistReport> GetChecklistReportAsync(int areaId, int? templateId = null)
        {
            // This builds the same optional-template query as GetInstructionsAsync, using an empty
            // string where that method uses null.
            using var response = await SendAsync(HttpMethod.Get, $"api/reports/checklists?areaId={areaId}" + (templateId == null ? "" : $"&templateId={templateId}"));
            return await ReadAsync<ChecklistReport>(response);
        }

        public async Task<ReportingGridCount> GetActionStatusCountsAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/reports/actions/grid?areaId={areaId}");
            return await ReadAsync<ReportingGridCount>(response);
        }

        public async Task<ReportingNumberCounts> GetActionNumberCountsAsync(int areaId)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/reports/actions/numbers?areaId={areaId}");
            return await ReadAsync<ReportingNumberCounts>(response);
        }

        /// <summary>
        /// The area's actions due from..to, in bars by "day", "week", "month", "creator" or "status".
        /// </summary>
        public async Task<List<ActionReportCount>> GetActionReportAsync(int areaId, DateTime from, DateTime to, string groupBy)
        {
            // Both dates go as yyyy-MM-dd, so their time of day is dropped.
            using var response = await SendAsync(HttpMethod.Get, $"api/reports/actions?areaId={areaId}&from={from:yyyy-MM-dd}&to={to:yyyy-MM-dd}&groupBy={groupBy}");
            return await ReadAsync<List<ActionReportCount>>(response);
        }

        // Task templates: their editing, steps and pictures, and the area's templates.

        public async Task<List<TaskTemplate>> GetTaskTemplatesAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/tasktemplates");
            return await ReadAsync<List<TaskTemplate>>(response);
        }

        public async Task<TaskTemplate> GetTaskTemplateAsync(int id)
        {
            using var response = await SendAsync(HttpMethod.Get, $"api/tasktemplates/{id}");
            return await ReadAsync<TaskTemplate>(response);
        }

        public async Task<TaskTemplate> SaveTaskTemplateAsync(TaskTemplate template)
        {
            // The template's own Id picks the address, and the saved template comes back as the
            // server answers.
            using var response = await SendAsync(HttpMethod.Put, $"api/tasktemplates/{template.Id}", Json(template));
            return await ReadAsync<TaskTemplate>(response);
        }

        public async Task SaveStepsAsync(int templateId, IEnumerable<Step> steps)
        {
            // All of the template's steps go together in one PUT body.
            using var response = await SendAsync(HttpMethod.Put, $"api/steps?templateId={templateId}", Json(steps));
            response.EnsureSuccessStatusCode();
        }

        public async Task<List<Shift>> GetShiftsAsync()
        {
            using var response = await SendAsync(HttpMethod.Get, "api/shifts");
            return await ReadAsync<List<Shift>>(response);
        }

        /// <summary>
        /// Sends the picture file and returns the path the server keeps it under.
        /// </summary>
        public async Task<string> UploadMediaAsync(string file)
        {
            // The server answers with a JSON string holding the path under which it keeps the
            // file.
            using var response = await SendAsync(HttpMethod.Post, "api/media", new ByteArrayContent(await File.ReadAllBytesAsync(file)));
            return await ReadAsync<string>(response);
        }
    }
}
