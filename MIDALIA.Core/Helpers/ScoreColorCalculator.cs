using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Core.Models.Audits;
using Xamarin.Forms;

namespace MIDALIA.Core.Helpers
{
    /// <summary>
    /// The colour of a score by its place in the template's range: the lowest third red, the
    /// middle third orange, the top third green (the app's RedColor, OrangeColor, GreenColor).
    /// </summary>
    public static class ScoreColorCalculator
    {
        public static readonly Color Red = Color.FromHex("#D64541");
        public static readonly Color Orange = Color.FromHex("#F39C12");
        public static readonly Color Green = Color.FromHex("#2E9E5B");

        /// <summary>
        /// The calculator that ScoreButton.ColorCalculator and the cells' ScoreColorCalculator take.
        /// </summary>
        public static Func<int, Color> Create(int minScore, int maxScore) => score =>
        {
            var place = maxScore > minScore ? (double)(score - minScore) / (maxScore - minScore) : 1;
            return place < 1d / 3 ? Red : place < 2d / 3 ? Orange : Green;
        };

        /// <summary>
        /// The score list: the scores from minScore to maxScore to pick from, each on its colour.
        /// </summary>
        public static List<ScoreModel> Scores(int minScore, int maxScore) =>
            Enumerable.Range(minScore, maxScore - minScore + 1).Select(n => new ScoreModel { Number = n, Color = Create(minScore, maxScore)(n) }).ToList();
    }
}
