using System;
using System.Collections.Generic;
using System.IO;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Models.Users;

namespace MIDALIA.Core.Classes
{
    /// <summary>
    /// The app's settings: the server address, who is logged in and the chosen work area.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The server address; MIDALIA_API_URL overrides the default.
        /// </summary>
        public static string ServerUrl { get; set; } = Environment.GetEnvironmentVariable("MIDALIA_API_URL") ?? "http://127.0.0.1:5080/";

        public static string Token { get; set; }

        public static int UserId { get; set; }

        public static string FullName { get; set; }

        /// <summary>
        /// The users who logged in on this device, offered by the login page's username field.
        /// </summary>
        public static List<UserProfileModel> Usernames { get; } = new List<UserProfileModel>();

        public static int WorkAreaId { get; set; }

        public static string WorkAreaName { get; set; }

        public static bool DownloadMedia { get; set; }

        /// <summary>
        /// The phone menu's tab last chosen; checklists the first time.
        /// </summary>
        public static int TabIndex { get; set; } = (int)Tab.CHECKLISTS;

        public static string MediaFolder { get; set; } = Path.Combine(Path.GetTempPath(), "midalia-media");

        public static bool IsRightToLeftLanguage { get; set; }

        /// <summary>
        /// The layout, rows or tiles, that lists take their item template from.
        /// </summary>
        public static ListViewLayout ListViewLayout { get; set; }
    }
}
