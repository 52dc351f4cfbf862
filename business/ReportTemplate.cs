/*
 * Creates, copies, loads, saves and deletes a report template of one ReportTemplateType, together
 * with its field and option child lists, in PostgreSQL through Npgsql. Every factory path goes
 * through Create, which loads the properties without marking them changed and then checks the
 * rules. Fetch reads the template row, then the field rows, then the option rows on one
 * connection, merges them with the type's current definitions and marks the object old. On save,
 * CSLA calls DataPortal_Insert or DataPortal_Update, and both go through Write, which replaces all
 * child rows in the same transaction as the template row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A stored layout for the reports of one type: name, title, areas (one per line), page and
    /// the fields and options. It is saved with its fields and options in one transaction.
    /// </summary>
    public class ReportTemplate : BusinessBase<ReportTemplate>
    {
        #region Properties
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        /// <summary>
        /// The type is read-only: it is fixed at creation and repeated in the update's WHERE, so a
        /// template never changes type.
        /// </summary>
        public static readonly PropertyInfo<ReportTemplateType> ReportTemplateTypeProperty = RegisterProperty<ReportTemplateType>(nameof(ReportTemplateType));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> TitleProperty = RegisterProperty<string>(nameof(Title));
        public static readonly PropertyInfo<string> AreasProperty = RegisterProperty<string>(nameof(Areas));
        public static readonly PropertyInfo<PaperSize> PaperSizeProperty = RegisterProperty<PaperSize>(nameof(PaperSize));
        public static readonly PropertyInfo<PageOrientation> PageOrientationProperty = RegisterProperty<PageOrientation>(nameof(PageOrientation));
        public static readonly PropertyInfo<ReportTemplateFields> FieldsProperty = RegisterProperty<ReportTemplateFields>(nameof(Fields));
        public static readonly PropertyInfo<ReportTemplateOptions> OptionsProperty = RegisterProperty<ReportTemplateOptions>(nameof(Options));

        /// <summary>
        /// The constructor is private, so every instance comes from Create or Fetch.
        /// </summary>
        ReportTemplate()
        {
        }

        public Guid Id => GetProperty(IdProperty);

        public ReportTemplateType ReportTemplateType => GetProperty(ReportTemplateTypeProperty);

        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        public string Title
        {
            get => GetProperty(TitleProperty);
            set => SetProperty(TitleProperty, value);
        }

        /// <summary>The areas a report can be made for, one per line; "" for none.</summary>
        public string Areas
        {
            get => GetProperty(AreasProperty);
            set => SetProperty(AreasProperty, value);
        }

        public PaperSize PaperSize
        {
            get => GetProperty(PaperSizeProperty);
            set => SetProperty(PaperSizeProperty, value);
        }

        public PageOrientation PageOrientation
        {
            get => GetProperty(PageOrientationProperty);
            set => SetProperty(PageOrientationProperty, value);
        }

        /// <summary>
        /// Fields and Options have no setter; they are set only by LoadProperty in Create and
        /// Fetch.
        /// </summary>
        public ReportTemplateFields Fields => GetProperty(FieldsProperty);

        public ReportTemplateOptions Options => GetProperty(OptionsProperty);

        public override string ToString() => Name;

        protected override void AddBusinessRules()
        {
            // Only Name and Title are checked. Title and Areas may be empty, and Areas has no
            // length rule.
            BusinessRules.AddRequired(NameProperty);
            BusinessRules.AddMaxLength(NameProperty, 50);
            BusinessRules.AddMaxLength(TitleProperty, 100);
        }
        #endregion

        #region Factory methods
        /// <summary>A new template with the type's fields and option defaults.</summary>
        public static ReportTemplate NewReportTemplate(ReportTemplateType type)
        {
            // The empty name makes the new template invalid until one is entered. Merging with no
            // stored fields leaves each field visible as its definition says.
            return Create(Guid.NewGuid(), type, string.Empty, string.Empty, string.Empty, PaperSize.A4, PageOrientation.Portrait,
                ReportTemplateFields.Merge(type, new ReportTemplateField[0]), ReportTemplateOptions.Merge(type, new Dictionary<int, string>()));
        }

        /// <summary>An unsaved copy under a new id.</summary>
        public static ReportTemplate NewReportTemplate(ReportTemplate copyFrom)
        {
            ReportTemplateType type = copyFrom.ReportTemplateType;
            // The name is kept as it is. Fields are copied with their order and visibility
            // unchanged, while the options are merged again from their values, so the copy gets
            // fresh option objects with the type's captions. The copy is new, so saving it inserts
            // a row.
            return Create(Guid.NewGuid(), type, copyFrom.Name, copyFrom.Title, copyFrom.Areas, copyFrom.PaperSize, copyFrom.PageOrientation,
                copyFrom.Fields.Copy(), ReportTemplateOptions.Merge(type, copyFrom.Options.GetValues()));
        }

        public static Task<ReportTemplate> GetReportTemplateAsync(Guid id, ReportTemplateType type)
        {
            // The fetch runs on a thread pool thread, and its exceptions surface when the task is
            // awaited.
            return Task.Run(() => Fetch(id, type));
        }

        public static Task DeleteReportTemplateAsync(Guid id)
        {
            // The delete goes by id only, without checking the type, and deleting a missing id is
            // silent.
            return Task.Run(() => DeleteData(id));
        }

        static ReportTemplate Create(Guid id, ReportTemplateType type, string name, string title, string areas,
            PaperSize paperSize, PageOrientation pageOrientation, ReportTemplateFields fields, ReportTemplateOptions options)
        {
            var template = new ReportTemplate();
            template.LoadProperty(IdProperty, id);
            template.LoadProperty(ReportTemplateTypeProperty, type);
            template.LoadProperty(NameProperty, name);
            template.LoadProperty(TitleProperty, title);
            template.LoadProperty(AreasProperty, areas);
            template.LoadProperty(PaperSizeProperty, paperSize);
            template.LoadProperty(PageOrientationProperty, pageOrientation);
            template.LoadProperty(FieldsProperty, fields);
            template.LoadProperty(OptionsProperty, options);
            // LoadProperty runs no rules, so the rules are checked once after all values are
            // loaded.
            template.CheckRules();
            return template;
        }
        #endregion

        #region Data access
        /// <summary>Reads the template and merges its stored fields and options with the type's current ones.</summary>
        static ReportTemplate Fetch(Guid id, ReportTemplateType type)
        {
            // The three reads share one connection, so each reader is disposed before the next
            // command runs on it.
            using (NpgsqlConnection cn = Db.Open())
            {
                ReportTemplate template;
                using (var dr = new SafeDataReader(Db.Command(cn,
                    "SELECT report_template_type_key, name, title, areas, paper_size, page_orientation FROM report_template WHERE id = @id",
                    "@id", id).ExecuteReader()))
                {
                    if (!dr.Read())
                        throw new InvalidOperationException("The report template does not exist.");
                    // A template stored under another type is refused rather than merged with the
                    // wrong type's definitions.
                    if (dr.GetInt32("report_template_type_key") != type.Key)
                        throw new InvalidOperationException("The report template is not of type " + type.NameAndExtension + ".");
                    // Fields and options are null for now and are loaded after the other reads.
                    // The integer columns are cast to the enums without a range check.
                    template = Create(id, type, dr.GetString("name"), dr.GetString("title"), dr.GetString("areas"),
                        (PaperSize)dr.GetInt32("paper_size"), (PageOrientation)dr.GetInt32("page_orientation"), null, null);
                }

                var fields = new List<ReportTemplateField>();
                using (var dr = new SafeDataReader(Db.Command(cn,
                    "SELECT name, header, is_visible, alignment_horizontal, sort_order FROM report_template_field WHERE report_template_id = @id",
                    "@id", id).ExecuteReader()))
                {
                    // The rows come back unordered; Merge sorts them by sort_order.
                    while (dr.Read())
                        fields.Add(ReportTemplateField.GetField(dr));
                }

                var options = new Dictionary<int, string>();
                using (var dr = new SafeDataReader(Db.Command(cn,
                    "SELECT option, value FROM report_template_option WHERE report_template_id = @id", "@id", id).ExecuteReader()))
                {
                    // If an option key appears twice, the later row wins.
                    while (dr.Read())
                        options[dr.GetInt32("option")] = dr.GetString("value");
                }

                // Merge drops stored fields the type no longer defines and appends new ones as
                // hidden, while missing options get the type's defaults.
                template.LoadProperty(FieldsProperty, ReportTemplateFields.Merge(type, fields));
                template.LoadProperty(OptionsProperty, ReportTemplateOptions.Merge(type, options));
                // MarkOld makes the next save call DataPortal_Update instead of Insert, and leaves
                // the freshly loaded template not dirty.
                template.MarkOld();
                return template;
            }
        }

        protected override void DataPortal_Insert()
        {
            Write("INSERT INTO report_template (id, report_template_type_key, name, title, areas, paper_size, page_orientation) "
                + "VALUES (@id, @key, @name, @title, @areas, @paperSize, @pageOrientation)");
        }

        protected override void DataPortal_Update()
        {
            // The key in the WHERE clause means that a template whose row was changed to another
            // type updates no rows, and Write then throws.
            Write("UPDATE report_template SET name = @name, title = @title, areas = @areas, paper_size = @paperSize, "
                + "page_orientation = @pageOrientation WHERE id = @id AND report_template_type_key = @key");
        }

        protected override void DataPortal_DeleteSelf()
        {
            // CSLA calls this when a template marked deleted is saved.
            DeleteData(Id);
        }

        /// <summary>Writes the template row, then its fields and options afresh.</summary>
        void Write(string sql)
        {
            using (NpgsqlConnection cn = Db.Open())
            using (NpgsqlTransaction tx = cn.BeginTransaction())
            {
                // Enums are written as their ints. Zero affected rows can only come from the
                // UPDATE, when the row is gone or its type differs.
                if (Db.Command(cn, sql, "@id", Id, "@key", ReportTemplateType.Key, "@name", Name, "@title", Title, "@areas", Areas,
                    "@paperSize", (int)PaperSize, "@pageOrientation", (int)PageOrientation).ExecuteNonQuery() == 0)
                    throw new InvalidOperationException("The report template no longer exists.");

                // The child rows are replaced wholesale instead of compared row by row. Because
                // this happens inside the transaction, a failure leaves the old rows in place.
                Db.Command(cn, "DELETE FROM report_template_field WHERE report_template_id = @id", "@id", Id).ExecuteNonQuery();
                Db.Command(cn, "DELETE FROM report_template_option WHERE report_template_id = @id", "@id", Id).ExecuteNonQuery();
                // Every field is inserted, whatever its own new or dirty state, with its current
                // SortOrder.
                foreach (ReportTemplateField field in Fields)
                    Db.Command(cn, "INSERT INTO report_template_field (report_template_id, name, header, is_visible, alignment_horizontal, sort_order) "
                        + "VALUES (@id, @name, @header, @isVisible, @alignment, @sortOrder)",
                        "@id", Id, "@name", field.Name, "@header", field.Header, "@isVisible", field.IsVisible,
                        "@alignment", (int)field.AlignmentHorizontal, "@sortOrder", field.SortOrder).ExecuteNonQuery();
                foreach (ReportTemplateOption option in Options)
                    Db.Command(cn, "INSERT INTO report_template_option (report_template_id, option, value) VALUES (@id, @option, @value)",
                        "@id", Id, "@option", option.Option, "@value", option.Value).ExecuteNonQuery();
                // If an exception occurs before Commit, disposing the transaction rolls back the
                // template row and all child rows together.
                tx.Commit();
            }
        }

        /// <summary>Deletes the template; its fields and options go with it (ON DELETE CASCADE).</summary>
        static void DeleteData(Guid id)
        {
            // A single statement needs no explicit transaction, and the row count is not checked.
            using (NpgsqlConnection cn = Db.Open())
                Db.Command(cn, "DELETE FROM report_template WHERE id = @id", "@id", id).ExecuteNonQuery();
        }
        #endregion
    }
}
