using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Core.Helpers
{
    /// <summary>
    /// The total score of an audit in percent. Scored audits: the scores given, out of the
    /// highest score for each scored item. Thumbs audits: the OK items out of those answered OK
    /// or not OK. Skipped and open items do not count; with none that counts, the total is 0.
    /// </summary>
    public static class AuditScore
    {
        public static int Total(ScoreTypeEnum scoreType, int maxScore, IEnumerable<ChecklistItem> items)
        {
            if (scoreType == ScoreTypeEnum.Score)
            {
                var scores = items.Where(i => i.Status != TaskStatusEnum.Skipped && i.Score.HasValue).Select(i => i.Score.Value).ToList();
                return scores.Count == 0 || maxScore <= 0 ? 0 : (int)Math.Round(100d * scores.Sum() / (scores.Count * maxScore));
            }
            var answered = items.Where(i => i.Status == TaskStatusEnum.Ok || i.Status == TaskStatusEnum.NotOk).ToList();
            return answered.Count == 0 ? 0 : (int)Math.Round(100d * answered.Count(i => i.Status == TaskStatusEnum.Ok) / answered.Count);
        }
    }
}
