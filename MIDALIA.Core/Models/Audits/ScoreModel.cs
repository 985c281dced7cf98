using Xamarin.Forms;

namespace MIDALIA.Core.Models.Audits
{
    /// <summary>
    /// One score of the score list, on its colour.
    /// </summary>
    public class ScoreModel
    {
        public int Number { get; set; }

        public Color Color { get; set; }
    }
}
