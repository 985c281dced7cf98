using System.IO;

namespace MIDALIA.Core.Interfaces
{
    /// <summary>
    /// What the item detail page shows of an item: its picture, video or PDF, its texts, and for a
    /// task its dates, mark and comment.
    /// </summary>
    public interface IDetailItem
    {
        string Name { get; }

        string Description { get; }

        string Picture { get; }

        bool HasVideo { get; }

        bool IsLocalMedia => false;

        bool IsPdf => false;

        Stream PDFStream => null;

        string DueDateString => null;

        string OverDueString => null;

        string TaskMarkedString => null;

        bool IsTaskMarked => false;

        string CommentString => null;
    }
}
