/*
 * Tests a report template's whole life against the test database: a template built from the single
 * report link offered for a project is edited, saved, read back, copied, listed and deleted. The
 * template type is fetched from ReportInterfaceConsumer each time it is needed and passed to every
 * read and list call, because loading and listing are keyed by it. Field order is compared by
 * SortOrder, not by position in the collection, so a MoveUp has to survive the round trip as a
 * changed sort order.
 */
using System;
using System.Linq;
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

        /// <summary>
        /// Asks for the report links of a project with a fresh id. Single fails the test unless
        /// exactly one link is offered, and that link's template type is the one used throughout.
        /// </summary>
        static ReportTemplateType ProjectObjectsType =>
            ReportInterfaceConsumer.Instance.GetReportLinks(new ReportContext { ProjectId = Guid.NewGuid() }).Single().TemplateType;

        /// <summary>
        /// Names are ordered by SortOrder, so two templates compare equal when their stored order
        /// matches, whatever order their field lists hold.
        /// </summary>
        static string[] FieldNamesInOrder(ReportTemplate template) => template.Fields.OrderBy(f => f.SortOrder).Select(f => f.Name).ToArray();

        [Fact]
        public async Task TemplateSavesReadsBackCopiesAndDeletes()
        {
            ReportTemplateType type = ProjectObjectsType;
            ReportTemplate template = ReportTemplate.NewReportTemplate(type);
            // A new template has no name, so it starts invalid. Its default fields begin with
            // Name, Class and Folder path, and it has two options numbered 1 and 2.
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
            // Folder path is third by default (sort order 2). One MoveUp gives it sort order 1,
            // which the field check after reading back expects.
            template.Fields.MoveUp(folderPath);
            // Options[1] is the second option. The first keeps its default, which reads back as
            // "10".
            template.Options[1].Value = "Made by tests";
            ReportTemplate saved = await template.SaveAsync();

            ReportTemplate loaded = await ReportTemplate.GetReportTemplateAsync(saved.Id, type);
            // A freshly loaded template is neither new nor dirty.
            Assert.False(loaded.IsNew || loaded.IsDirty);
            Assert.Equal((template.Name, "Objects", template.Areas, PaperSize.A3, PageOrientation.Landscape),
                (loaded.Name, loaded.Title, loaded.Areas, loaded.PaperSize, loaded.PageOrientation));
            Assert.Equal(FieldNamesInOrder(template), FieldNamesInOrder(loaded));
            ReportTemplateField field = loaded.Fields.Single(f => f.Name == "Folder path");
            Assert.Equal(("Where", false, AlignmentHorizontal.Right, 1, "Right"),
                (field.Header, field.IsVisible, field.AlignmentHorizontal, field.SortOrder, field.AlignmentHorizontalDisplay));
            Assert.Equal(new[] { "10", "Made by tests" }, loaded.Options.Select(o => o.Value));

            // Creating from an existing template gives a new template with its own id and its own
            // field objects, so editing the copy cannot touch the source.
            ReportTemplate copy = ReportTemplate.NewReportTemplate(loaded);
            Assert.True(copy.IsNew);
            Assert.NotEqual(loaded.Id, copy.Id);
            Assert.Equal(FieldNamesInOrder(loaded), FieldNamesInOrder(copy));
            Assert.NotSame(loaded.Fields[0], copy.Fields[0]);
            copy.Name = TestDatabase.Unique("Copy");
            copy = await copy.SaveAsync();
            Assert.Equal("Where", (await ReportTemplate.GetReportTemplateAsync(copy.Id, type)).Fields.Single(f => f.Name == "Folder path").Header);

            // The list entry gives paper size and orientation as display text, here "A3" and
            // "Landscape".
            ReportTemplateInfo info = ReportTemplateList.GetList(type).Single(i => i.Id == saved.Id);
            Assert.Equal((template.Name, "Objects", "A3", "Landscape"), (info.Name, info.Title, info.PaperSizeDisplay, info.PageOrientationDisplay));

            await ReportTemplate.DeleteReportTemplateAsync(saved.Id);
            Assert.DoesNotContain(ReportTemplateList.GetList(type), i => i.Id == saved.Id);
            Assert.Contains(ReportTemplateList.GetList(type), i => i.Id == copy.Id);
            // Reading a deleted id throws InvalidOperationException rather than returning null.
            await Assert.ThrowsAsync<InvalidOperationException>(() => ReportTemplate.GetReportTemplateAsync(saved.Id, type));
        }
    }
}
