using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Tasks.CompletedTasks
{
    /// <summary>
    /// A task of the list as its detail page shows it: its property values, its comment's tags,
    /// its score and whether it has work instructions or steps to open.
    /// </summary>
    public class CompletedTaskListItemViewModel : BasicTaskModel, IDetailItem
    {
        public TaskStatusEnum TaskStatus => FilterStatus;

        /// <summary>
        /// The status button shows while the task runs: paused or in progress.
        /// </summary>
        public bool IsStatusButtonVisible => TaskStatus == TaskStatusEnum.Paused || TaskStatus == TaskStatusEnum.InProgress;

        public string PropertyValuesString => string.Join(", ", Properties.Where(p => !string.IsNullOrEmpty(p.Value)).Select(p => $"{p.Title}: {p.Value} {p.Unit}".TrimEnd()));

        public IEnumerable<Tag> Tags => Comment?.Tags;

        public bool Action => ActionBubbleCount > 0;

        public bool IsScoreButtonVisible => Score.HasValue;

        /// <summary>
        /// Task scores run from 1 to 5, as the audits' do.
        /// </summary>
        public Func<int, Color> ScoreColorCalculator => Helpers.ScoreColorCalculator.Create(1, 5);

        /// <summary>
        /// The scores the score button offers, on the colours of ScoreColorCalculator.
        /// </summary>
        public List<ScoreModel> Scores => Helpers.ScoreColorCalculator.Scores(1, 5);

        /// <summary>
        /// True when a work instruction explains the task's template.
        /// </summary>
        public bool HasExtraInformation { get; set; }

        public bool HasStepsOrWorkInstructions => HasSteps || HasExtraInformation;
    }
}
