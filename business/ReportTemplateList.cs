/*
 * Reads the id, name, title and page settings of every template of one report type into a
 * read-only list for picking one. Each row turns the stored paper size and orientation numbers
 * into display text when it is read.
 */
using System;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>The templates of one report type, by name.</summary>
    public class ReportTemplateList : ReadOnlyListBase<ReportTemplateList, ReportTemplateInfo>
    {
        ReportTemplateList()
        {
        }

        public static ReportTemplateList GetList(ReportTemplateType type)
        {
            var list = new ReportTemplateList();
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the list is opened for
            // filling and closed again below.
            list.IsReadOnly = false;
            // Ordering by id after name keeps templates with equal names in a fixed order.
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn,
                "SELECT id, name, title, paper_size, page_orientation FROM report_template WHERE report_template_type_key = @key ORDER BY name, id",
                "@key", type.Key).ExecuteReader()))
            {
                while (dr.Read())
                    list.Add(ReportTemplateInfo.GetInfo(dr));
            }
            list.IsReadOnly = true;
            return list;
        }
    }

    /// <summary>A row of ReportTemplateList.</summary>
    public class ReportTemplateInfo : ReadOnlyBase<ReportTemplateInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> TitleProperty = RegisterProperty<string>(nameof(Title));
        public static readonly PropertyInfo<string> PaperSizeDisplayProperty = RegisterProperty<string>(nameof(PaperSizeDisplay), "Paper size");
        public static readonly PropertyInfo<string> PageOrientationDisplayProperty = RegisterProperty<string>(nameof(PageOrientationDisplay), "Page orientation");

        ReportTemplateInfo()
        {
        }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);
        public string Title => GetProperty(TitleProperty);
        public string PaperSizeDisplay => GetProperty(PaperSizeDisplayProperty);
        public string PageOrientationDisplay => GetProperty(PageOrientationDisplayProperty);

        public override string ToString() => Name;

        /// <summary>
        /// Areas and the type are not read; the row only serves to show and pick a template.
        /// </summary>
        internal static ReportTemplateInfo GetInfo(SafeDataReader dr)
        {
            var info = new ReportTemplateInfo();
            info.LoadProperty(IdProperty, dr.GetGuid("id"));
            info.LoadProperty(NameProperty, dr.GetString("name"));
            info.LoadProperty(TitleProperty, dr.GetString("title"));
            // GetDisplay is the enum name, so a stored number outside the enum shows as its
            // digits, for example "7".
            info.LoadProperty(PaperSizeDisplayProperty, ((PaperSize)dr.GetInt32("paper_size")).GetDisplay());
            info.LoadProperty(PageOrientationDisplayProperty, ((PageOrientation)dr.GetInt32("page_orientation")).GetDisplay());
            return info;
        }
    }
}
