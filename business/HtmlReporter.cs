/*
 * Builds an HTML report of one project's generic objects. The fields offered to templates are the
 * three built-in ones plus one per property type. CreateReport reads the project's objects and
 * their formatted property values into two dictionaries, then writes one table row per object that
 * is not a folder. Both methods name property fields through GetPropertyFields, so a template
 * field picked from the definitions finds its value again by the same name. Folders never become
 * rows; they only supply the slash-joined path in the Folder path column, which also sets the row
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Csla.Data;
using Dravidor.Business;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The built-in reporter: the generic objects of the context's project (folders give the folder
    /// path) as an HTML table laid out by the template. Its fields are Name, Class, Folder path and
    /// one per property type.
    /// </summary>
    internal sealed class HtmlReporter : IReporter
    {
        /// <summary>
        /// Template fields are matched against these names by exact string; a field whose name
        /// matches none of them falls through to the property lookup in Value.
        /// </summary>
        const string NameField = "Name", ClassField = "Class", FolderPathField = "Folder path";
        /// <summary>
        /// The definitions below register the options under these ids, and CreateReport reads their
        /// values back by the same ids.
        /// </summary>
        const int FontSizeOption = 1, FooterOption = 2;

        /// <summary>
        /// GetFieldDefinitions is passed as a method rather than called here, so this initializer
        /// opens no connection. The font size option defaults to "10" and the footer to empty.
        /// </summary>
        public ReportTemplateType ReportTemplateType { get; } = new ReportTemplateType(1, "Project objects", "HTML", true, GetFieldDefinitions,
            new ReportOptionDefinition(FontSizeOption, "Font size (pt)", "10"),
            new ReportOptionDefinition(FooterOption, "Footer", string.Empty));

        static IEnumerable<ReportFieldDefinition> GetFieldDefinitions()
        {
            var definitions = new List<ReportFieldDefinition>
            {
                new ReportFieldDefinition(NameField), new ReportFieldDefinition(ClassField), new ReportFieldDefinition(FolderPathField),
            };
            using (NpgsqlConnection cn = Db.Open())
            {
                // Integer and decimal property fields are right-aligned so numbers line up, and
                // every other data type is left-aligned. The built-in fields use the
                // single-argument constructor and come first.
                foreach (var p in GetPropertyFields(cn))
                    definitions.Add(new ReportFieldDefinition(p.Field,
                        p.DataType == DataTypeEnum.Integer || p.DataType == DataTypeEnum.Decimal ? AlignmentHorizontal.Right : AlignmentHorizontal.Left));
            }
            return definitions;
        }

        /// <summary>One field per property type, by name; a name a built-in field has gets " (property)".</summary>
        static List<(string Field, Guid PropertyTypeId, DataTypeEnum DataType)> GetPropertyFields(NpgsqlConnection cn)
        {
            // Rows arrive ordered by name, so a property type called "Class" becomes the field
            // "Class (property)" and keeps its place in that order. The id and data type go along
            // for the caller's value lookup and alignment.
            var fields = new List<(string, Guid, DataTypeEnum)>();
            using (var dr = new SafeDataReader(Db.Command(cn, "SELECT id, name, data_type FROM property_type ORDER BY name").ExecuteReader()))
            {
                while (dr.Read())
                {
                    string name = dr.GetString("name");
                    // The comparison is exact and case-sensitive, so a property type named "class"
                    // keeps its own name.
                    if (name == NameField || name == ClassField || name == FolderPathField)
                        name += " (property)";
                    fields.Add((name, dr.GetGuid("id"), (DataTypeEnum)dr.GetInt32("data_type")));
                }
            }
            return fields;
        }

        public void CreateReport(ReportContext context, string fileName, ReportTemplate template)
        {
            // An empty project id is refused before any connection is opened.
            if (context.ProjectId == Guid.Empty)
                throw new ArgumentException("The report needs a project.", nameof(context));

            // Keyed by object id. SafeDataReader gives Guid.Empty for a NULL parent, and
            // FolderPath stops there because no object has that id.
            var objects = new Dictionary<Guid, (Guid ParentId, bool IsFolder, string Name, string ClassName)>();
            // Keyed by object and property type; if one object has two rows of the same property
            // type, the last row read wins.
            var values = new Dictionary<(Guid ObjectId, Guid PropertyTypeId), string>();
            string project;
            Dictionary<string, Guid> propertyFields;
            using (NpgsqlConnection cn = Db.Open())
            {
                // ExecuteScalar gives null when no project row matches, and the ?? turns that into
                // an exception. trim drops the separating space when the number is empty.
                project = (string)Db.Command(cn, "SELECT trim(number || ' ' || name) FROM project WHERE id = @id", "@id", context.ProjectId).ExecuteScalar()
                    ?? throw new InvalidOperationException("The project does not exist.");
                // Maps each field name to its property type id for Value, with the same renaming
                // as the field definitions so the names agree.
                propertyFields = GetPropertyFields(cn).ToDictionary(p => p.Field, p => p.PropertyTypeId);

                // Only project-type objects of this project are read. Folders are included because
                // they are needed to build paths.
                using (var dr = new SafeDataReader(Db.Command(cn,
                    "SELECT o.id, o.parent_generic_object_id, o.generic_class_id, o.name, c.name AS class_name "
                    + "FROM generic_object o JOIN generic_class c ON c.id = o.generic_class_id "
                    + "WHERE o.project_id = @projectId AND o.object_type = @type", "@projectId", context.ProjectId, "@type", GenericObjectType.Project).ExecuteReader()))
                {
                    while (dr.Read())
                        objects[dr.GetGuid("id")] = (dr.GetGuid("parent_generic_object_id"), dr.GetGuid("generic_class_id") == GenericClass.FOLDER_ID,
                            dr.GetString("name"), dr.GetString("class_name"));
                }

                // Reads every stored value of the project with its data type and unit symbol. For
                // a categorical type, the subquery joins the labels of the matching codes in sort
                // order. For a flags type with integer_value 5 and codes 1, 2 and 4, codes 1 and 4
                // match, and their two labels come back joined by ", ". A type without flags
                // matches only the code equal to the value.
                using (var dr = new SafeDataReader(Db.Command(cn,
                    "SELECT v.generic_object_id, t.id AS property_type_id, t.data_type, t.categorical_data_type_id, u.symbol, "
                    + "v.string_value, v.integer_value, v.decimal_value, v.date_value, v.bool_value, v.guid_value, "
                    + "(SELECT string_agg(cv.value, ', ' ORDER BY cv.sort_order, cv.code) FROM categorical_data_type_value cv "
                    + "  WHERE cv.categorical_data_type_id = t.categorical_data_type_id "
                    + "  AND CASE WHEN ct.is_flags THEN cv.code & v.integer_value <> 0 ELSE cv.code = v.integer_value END) AS categorical_value "
                    + "FROM generic_object o JOIN generic_object_value v ON v.generic_object_id = o.id "
                    + "JOIN generic_class_property p ON p.id = v.generic_class_property_id "
                    + "JOIN property_type t ON t.id = p.property_type_id "
                    + "LEFT JOIN unit_type u ON u.id = t.unit_type_id "
                    + "LEFT JOIN categorical_data_type ct ON ct.id = t.categorical_data_type_id "
                    + "WHERE o.project_id = @projectId", "@projectId", context.ProjectId).ExecuteReader()))
                {
                    // Each value is formatted to text once here, so building the table needs no
                    // further reads.
                    while (dr.Read())
                        values[(dr.GetGuid("generic_object_id"), dr.GetGuid("property_type_id"))] = FormatValue(dr);
                }
            }

            // Walks up from the parent, putting each name in front. An object whose parent is B,
            // where B's parent A is at the top level, gets "A/B". A top-level object gets an empty
            // string.
            string FolderPath(Guid parentId)
            {
                var names = new List<string>();
                // The set guards against a parent cycle.
                var seen = new HashSet<Guid>();
                // Stops at an id that is no loaded object, such as Guid.Empty, or at a parent
                // already visited.
                while (objects.TryGetValue(parentId, out var parent) && seen.Add(parentId))
                {
                    names.Insert(0, parent.Name);
                    parentId = parent.ParentId;
                }
                return string.Join("/", names);
            }

            string Value(Guid id, string field)
            {
                var o = objects[id];
                switch (field)
                {
                    case NameField: return o.Name;
                    case ClassField: return o.ClassName;
                    case FolderPathField: return FolderPath(o.ParentId);
                    default:
                        // Any other field is a property field. An unknown field name, or an object
                        // with no value for that property, gives an empty cell.
                        return propertyFields.TryGetValue(field, out Guid propertyTypeId) && values.TryGetValue((id, propertyTypeId), out string value) ? value : string.Empty;
                }
            }

            // Only visible template fields become columns, in their sort order, for both the
            // header and the rows.
            List<ReportTemplateField> fields = template.Fields.Where(f => f.IsVisible).OrderBy(f => f.SortOrder).ToList();
            // Folders are dropped, and the other objects are ordered by folder path and then by
            // name, ignoring case under the current culture, so the objects of one folder stay
            // together.
            IEnumerable<Guid> rows = objects.Where(o => !o.Value.IsFolder)
                .Select(o => (o.Key, Path: FolderPath(o.Value.ParentId), o.Value.Name))
                .OrderBy(o => o.Path, StringComparer.CurrentCultureIgnoreCase).ThenBy(o => o.Name, StringComparer.CurrentCultureIgnoreCase)
                .Select(o => o.Key);

            // Parsed with the current culture. Text that does not parse, or a size of zero or
            // less, falls back to 10 pt.
            if (!decimal.TryParse(template.Options.GetValue(FontSizeOption), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal fontSize) || fontSize <= 0)
                fontSize = 10;
            string title = template.Title.Length > 0 ? template.Title : template.Name;
            string footer = template.Options.GetValue(FooterOption);

            var html = new StringBuilder();
            html.AppendLine("<!DOCTYPE html>");
            html.AppendLine("<html><head><meta charset=\"utf-8\"><title>" + Encode(title) + "</title><style>");
            html.AppendLine("@page { size: " + template.PaperSize + " " + template.PageOrientation.ToString().ToLowerInvariant() + "; }");
            // Written with the invariant culture so the CSS always gets a dot, e.g. 10.5pt even
            // where the current culture writes 10,5.
            html.AppendLine("body { font-family: sans-serif; font-size: " + fontSize.ToString(CultureInfo.InvariantCulture) + "pt; }");
            html.AppendLine("table { border-collapse: collapse; } th, td { border: 1px solid #999; padding: 2px 4px; vertical-align: top; }");
            html.AppendLine("</style></head><body>");
            html.AppendLine("<h1>" + Encode(title) + "</h1>");
            html.AppendLine("<p>Project: " + Encode(project) + "</p>");
            if (!string.IsNullOrEmpty(context.Area))
                html.AppendLine("<h2>" + Encode(context.Area) + "</h2>");
            html.Append("<table><thead><tr>");
            foreach (ReportTemplateField field in fields)
                html.Append(Cell("th", field, field.Header.Length > 0 ? field.Header : field.Name));
            html.AppendLine("</tr></thead><tbody>");
            foreach (Guid id in rows)
            {
                html.Append("<tr>");
                foreach (ReportTemplateField field in fields)
                    html.Append(Cell("td", field, Value(id, field.Name)));
                html.AppendLine("</tr>");
            }
            html.AppendLine("</tbody></table>");
            if (footer.Length > 0)
                html.AppendLine("<p>" + Encode(footer) + "</p>");
            html.AppendLine("</body></html>");
            // UTF-8 without a byte order mark, matching the charset declared in the head; an
            // existing file is overwritten.
            File.WriteAllText(fileName, html.ToString(), new UTF8Encoding(false));
        }

        static string Encode(string text) => WebUtility.HtmlEncode(text);

        static string Cell(string tag, ReportTemplateField field, string text)
        {
            // The alignment enum name is lowercased for CSS, so Right becomes "right".
            return "<" + tag + " style=\"text-align: " + field.AlignmentHorizontal.ToString().ToLowerInvariant() + "\">" + Encode(text) + "</" + tag + ">";
        }

        /// <summary>The value as text, read by the property's data type as the object editor shows it.</summary>
        static string FormatValue(SafeDataReader dr)
        {
            // A unit symbol is appended after a space, and only to integer and decimal values. An
            // empty symbol, including a NULL from the left join, adds nothing.
            string unit = dr.GetString("symbol").Length > 0 ? " " + dr.GetString("symbol") : string.Empty;
            switch ((DataTypeEnum)dr.GetInt32("data_type"))
            {
                case DataTypeEnum.CategoricalDataType:
                    // Already joined by the query; when no code matches, SafeDataReader gives an
                    // empty string.
                    return dr.GetString("categorical_value");
                case DataTypeEnum.Integer:
                    // In every branch a NULL column gives empty text, not a zero or false.
                    return dr.IsDBNull("integer_value") ? string.Empty : dr.GetInt64("integer_value").ToString(CultureInfo.CurrentCulture) + unit;
                case DataTypeEnum.Decimal:
                    return dr.IsDBNull("decimal_value") ? string.Empty : dr.GetDecimal("decimal_value").ToString(CultureInfo.CurrentCulture) + unit;
                case DataTypeEnum.Date:
                    return dr.IsDBNull("date_value") ? string.Empty : dr.GetNullableDateTime("date_value").Value.ToString("d", CultureInfo.CurrentCulture);
                case DataTypeEnum.Boolean:
                    return FormatBool(dr, "On", "Off");
                case DataTypeEnum.CheckBox:
                    return FormatBool(dr, "Yes", "No");
                case DataTypeEnum.CheckBoxLiteral:
                    return FormatBool(dr, "True", "False");
                case DataTypeEnum.GUID:
                    return dr.IsDBNull("guid_value") ? string.Empty : dr.GetGuid("guid_value").ToString();
                default:
                    return dr.GetString("string_value");
            }
        }

        static string FormatBool(SafeDataReader dr, string trueText, string falseText)
        {
            // NULL gives empty text; otherwise the caller's pair of words gives the text for this
            // data type.
            return dr.IsDBNull("bool_value") ? string.Empty : dr.GetBoolean("bool_value") ? trueText : falseText;
        }
    }
}
