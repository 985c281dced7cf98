using System;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// The new score of a ScoreButton's audit task.
    /// </summary>
    public class AuditScoreChangedEventArgs : EventArgs
    {
        public AuditScoreChangedEventArgs(int? score)
        {
            Score = score;
        }

        public int? Score { get; }
    }
}
