using MIDALIA.Api.Models.Instructions;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;

namespace MIDALIA.Core.Models.Steps
{
    /// <summary>
    /// A step as the steps pages show it: a picture, or a video with Picture as its preview.
    /// </summary>
    public class StepModel : Step, IDetailItem
    {
        public bool IsVideo => !string.IsNullOrEmpty(Video);

        public bool IsPicture => !IsVideo && !string.IsNullOrEmpty(Picture);

        public string PreviewPicture => Picture;

        /// <summary>
        /// "Step" and its number, the title the detail page shows.
        /// </summary>
        public string Name => $"{"TASKS_CONSTRUCTOR_STEPS_STEP".GetValueFromDictionary()} {Index}";

        bool IDetailItem.HasVideo => IsVideo;
    }
}
