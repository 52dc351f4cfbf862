using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests.Business
{
    /// <summary>Report templates, the report interfaces and the built-in HTML reporter.</summary>
    [Collection(DatabaseCollection.Name)]
    public class ReportTests
    {
        readonly TestDatabase m_database;

        public ReportTests(TestDatabase database)
        {
            m_database = database;
        }

        static ReportTemplateType ProjectObjectsType =>
            ReportInterfaceConsumer.Instance.GetReportLinks(new ReportContext { ProjectId = Guid.NewGuid() }).Single().TemplateType;

        static string[] FieldNamesInOrder(ReportTemplate template) => template.Fields.OrderBy(f => f.SortOrder).Select(f => f.Name).ToArray();

        [Fact]
        public void LinksAndReportersSuitTheContext()
        {
            ReportInterfaceConsumer consumer = ReportInterfaceConsumer.Instance;
            Assert.Same(consumer, ReportInterfaceConsumer.Instance);
            Assert.Empty(consumer.GetReportLinks(new ReportContext()));

            ReportTemplateType type = ProjectObjectsType;
            Assert.Same(type, consumer.ReportTemplateTypes.GetReportTemplateType(type.Key));
            Assert.Equal("Project objects (HTML)", type.NameAndExtension);
            Assert.Equal("Project objects (*.html)|*.html", type.FileFilter);
            Assert.Same(type, consumer.GetReporter(type.Key).ReportTemplateType);
            Assert.Throws<ArgumentException>(() => consumer.GetReporter(-1));
        }

        [Fact]
        public async Task TemplateSavesReadsBackCopiesAndDeletes()
        {
            ReportTemplateType type = ProjectObjectsType;
            ReportTemplate template = ReportTemplate.NewReportTemplate(type);
            Assert.False(template.IsValid);
            Assert.Equal(new[] { "Name", "Class", "Folder path" }, FieldNamesInOrder(template).Take(3));
            Assert.Equal(new[] { 1, 2 }, template.Options.Select(o => o.Option));

            template.Name = TestDatabase.Unique("Template");
            template.Title = "Objects";
            template.Areas = "North" + Environment.NewLine + "South";
            template.PaperSize = PaperSize.A3;
            template.PageOrientation = PageOrientation.Landscape;
            ReportTemplateField folderPath = template.Fields.Single(f => f.Name == "Folder path");
            folderPath.Header = "Where";
            folderPath.IsVisible = false;
            folderPath.AlignmentHorizontal = AlignmentHorizontal.Right;
            template.Fields.MoveUp(folderPath);
            template.Options[1].Value = "Made by tests";
            ReportTemplate saved = await template.SaveAsync();

            ReportTemplate loaded = await ReportTemplate.GetReportTemplateAsync(saved.Id, type);
            Assert.False(loaded.IsNew || loaded.IsDirty);
            Assert.Equal((template.Name, "Objects", template.Areas, PaperSize.A3, PageOrientation.Landscape),
                (loaded.Name, loaded.Title, loaded.Areas, loaded.PaperSize, loaded.PageOrientation));
            Assert.Equal(FieldNamesInOrder(template), FieldNamesInOrder(loaded));
            ReportTemplateField field = loaded.Fields.Single(f => f.Name == "Folder path");
            Assert.Equal(("Where", false, AlignmentHorizontal.Right, 1, "Right"),
                (field.Header, field.IsVisible, field.AlignmentHorizontal, field.SortOrder, field.AlignmentHorizontalDisplay));
            Assert.Equal(new[] { "10", "Made by tests" }, loaded.Options.Select(o => o.Value));

            ReportTemplate copy = ReportTemplate.NewReportTemplate(loaded);
            Assert.True(copy.IsNew);
            Assert.NotEqual(loaded.Id, copy.Id);
            Assert.Equal(FieldNamesInOrder(loaded), FieldNamesInOrder(copy));
            Assert.NotSame(loaded.Fields[0], copy.Fields[0]);
            copy.Name = TestDatabase.Unique("Copy");
            copy = await copy.SaveAsync();
            Assert.Equal("Where", (await ReportTemplate.GetReportTemplateAsync(copy.Id, type)).Fields.Single(f => f.Name == "Folder path").Header);

            ReportTemplateInfo info = ReportTemplateList.GetList(type).Single(i => i.Id == saved.Id);
            Assert.Equal((template.Name, "Objects", "A3", "Landscape"), (info.Name, info.Title, info.PaperSizeDisplay, info.PageOrientationDisplay));

            await ReportTemplate.DeleteReportTemplateAsync(saved.Id);
            Assert.DoesNotContain(ReportTemplateList.GetList(type), i => i.Id == saved.Id);
            Assert.Contains(ReportTemplateList.GetList(type), i => i.Id == copy.Id);
            await Assert.ThrowsAsync<InvalidOperationException>(() => ReportTemplate.GetReportTemplateAsync(saved.Id, type));
        }

        [Fact]
        public void FieldsMoveAndSelectedOnesGoToTheTop()
        {
            m_database.InsertPropertyType(TestDatabase.Unique("Colour"), 1);
            ReportTemplateFields fields = ReportTemplate.NewReportTemplate(ProjectObjectsType).Fields;
            ReportTemplateField name = fields[0], cls = fields[1], folder = fields[2];

            fields.MoveUp(name);
            fields.MoveDown(name);
            fields.MoveUp(folder);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { cls.SortOrder, folder.SortOrder, name.SortOrder });

            ReportTemplateField last = fields.OrderBy(f => f.SortOrder).Last();
            foreach (ReportTemplateField field in fields)
                field.IsVisible = field == name || field == last;
            int count = fields.Count;
            fields.MoveSelectedItemsToTop();
            ReportTemplateField[] ordered = fields.OrderBy(f => f.SortOrder).ToArray();
            Assert.Equal(Enumerable.Range(0, count), ordered.Select(f => f.SortOrder));
            Assert.Equal(new[] { name, last, cls, folder }, ordered.Take(4));
        }

        [Fact]
        public async Task ReporterWritesTheProjectsObjectsWithTheVisibleFieldsInOrder()
        {
            string lengthName = TestDatabase.Unique("Length");
            Guid lengthId = m_database.InsertPropertyType(lengthName, 12, new Guid("c0000000-0000-4000-8000-000000000001"));
            Guid classId = Guid.NewGuid(), classPropertyId = Guid.NewGuid();
            m_database.Execute("insert into generic_class (id, name) values (@id, @name)", "@id", classId, "@name", TestDatabase.Unique("Beam"));
            m_database.Execute("insert into generic_class_property (id, generic_class_id, property_type_id, sort_order) values (@id, @classId, @typeId, 0)",
                "@id", classPropertyId, "@classId", classId, "@typeId", lengthId);
            Guid projectId = m_database.InsertProject("P-7", "Bridge");
            Guid folderId = m_database.InsertObject(projectId, Guid.Empty, GenericClass.FOLDER_ID, "Deck");
            Guid beamId = m_database.InsertObject(projectId, folderId, classId, "B <2>");
            m_database.InsertObject(projectId, Guid.Empty, classId, "A1");
            m_database.InsertObject(m_database.InsertProject("P-8", "Other"), Guid.Empty, classId, "Elsewhere");
            m_database.Execute("insert into generic_object_value (generic_object_id, generic_class_property_id, decimal_value) values (@id, @propertyId, 2.5)",
                "@id", beamId, "@propertyId", classPropertyId);

            ReportTemplate template = ReportTemplate.NewReportTemplate(ProjectObjectsType);
            template.Name = "Beams";
            foreach (ReportTemplateField field in template.Fields)
                field.IsVisible = field.Name == "Name" || field.Name == "Folder path" || field.Name == lengthName;
            ReportTemplateField length = template.Fields.Single(f => f.Name == lengthName);
            length.Header = "L";
            while (length.SortOrder > 0)
                template.Fields.MoveUp(length);
            template.Fields.Single(f => f.Name == "Name").Header = "Object";

            var context = new ReportContext { ProjectId = projectId, Area = "North" };
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
            await Task.Run(() => ReportInterfaceConsumer.Instance.GetReporter(ProjectObjectsType.Key).CreateReport(context, fileName, template));
            string html = File.ReadAllText(fileName);
            File.Delete(fileName);

            string[] Cells(string tag) => Regex.Matches(html, "<" + tag + " [^>]*>(.*?)</" + tag + ">").Cast<Match>()
                .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
            Assert.Equal(new[] { "L", "Object", "Folder path" }, Cells("th"));
            string metres = 2.5m.ToString(CultureInfo.CurrentCulture) + " m";
            Assert.Equal(new[] { "", "A1", "", metres, "B <2>", "Deck" }, Cells("td"));
            Assert.Contains("<h1>Beams</h1>", html);
            Assert.Contains("<h2>North</h2>", html);
            Assert.Contains("P-7 Bridge", html);
            Assert.Contains("size: A4 portrait", html);
            Assert.Contains("<td style=\"text-align: right\">" + metres + "</td>", html);
        }
    }
}
