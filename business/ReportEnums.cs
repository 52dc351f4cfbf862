/*
 * Defines the paper sizes, page orientations and horizontal alignments a report template can use.
 * For each enum, GetList builds a DisplayValueItems of display text and value for a picker, and
 * GetDisplay supplies that text, which is the member name.
 */
using Dravidor.Business;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The members' numeric values are stored in the database as ints (ReportTemplate.Write casts
    /// them), so inserting or reordering members changes what stored rows mean.
    /// </summary>
    public enum PaperSize
    {
        A4,
        A3,
        A5,
        Letter,
        Legal,
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape,
    }

    public enum AlignmentHorizontal
    {
        Left,
        Center,
        Right,
    }

    /// <summary>Display texts, combo lists and CSS names of the paper sizes.</summary>
    public static class PaperSizeEnumExtensions
    {
        public static DisplayValueItems GetList()
        {
            var list = new DisplayValueItems();
            // The array fixes the order of the list, so a member added to the enum must also be
            // added here or it is never offered.
            foreach (PaperSize value in new[] { PaperSize.A4, PaperSize.A3, PaperSize.A5, PaperSize.Letter, PaperSize.Legal })
                list.Add(value.GetDisplay(), value);
            return list;
        }

        /// <summary>
        /// ToString gives the member name, for example "Letter"; an undefined number cast to the
        /// enum gives its digits instead.
        /// </summary>
        public static string GetDisplay(this PaperSize value) => value.ToString();
    }

    public static class PageOrientationEnumExtensions
    {
        public static DisplayValueItems GetList()
        {
            var list = new DisplayValueItems();
            // Portrait is added first, so it heads the list.
            list.Add(PageOrientation.Portrait.GetDisplay(), PageOrientation.Portrait);
            list.Add(PageOrientation.Landscape.GetDisplay(), PageOrientation.Landscape);
            return list;
        }

        public static string GetDisplay(this PageOrientation value) => value.ToString();
    }

    public static class AlignmentHorizontalExtensions
    {
        public static DisplayValueItems GetList()
        {
            var list = new DisplayValueItems();
            // The array order, Left, Center, Right, is the order in which the picker shows the
            // alignments.
            foreach (AlignmentHorizontal value in new[] { AlignmentHorizontal.Left, AlignmentHorizontal.Center, AlignmentHorizontal.Right })
                list.Add(value.GetDisplay(), value);
            return list;
        }

        public static string GetDisplay(this AlignmentHorizontal value) => value.ToString();
    }
}
