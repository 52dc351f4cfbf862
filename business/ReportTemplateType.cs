using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A kind of report that one reporter makes: its key, file type, the fields a template lists
    /// (read when asked, as they may come from the database) and the options it offers.
    /// </summary>
    public class ReportTemplateType
    {
        readonly Func<IEnumerable<ReportFieldDefinition>> m_getFieldDefinitions;

        public ReportTemplateType(int key, string name, string extension, bool requiresProject,
            Func<IEnumerable<ReportFieldDefinition>> getFieldDefinitions, params ReportOptionDefinition[] optionDefinitions)
        {
            Key = key;
            Name = name;
            Extension = extension;
            RequiresProject = requiresProject;
            m_getFieldDefinitions = getFieldDefinitions;
            OptionDefinitions = optionDefinitions;
        }

        public int Key { get; }
        public string Name { get; }
        /// <summary>The file extension, without the dot.</summary>
        public string Extension { get; }
        /// <summary>True when the context must name a project.</summary>
        public bool RequiresProject { get; }
        public string NameAndExtension => string.Format("{0} ({1})", Name, Extension);
        public string FileFilter => string.Format("{0} (*.{1})|*.{1}", Name, Extension.ToLowerInvariant());
        public IReadOnlyList<ReportOptionDefinition> OptionDefinitions { get; }

        /// <summary>The fields in their default order; names are unique.</summary>
        public ReportFieldDefinition[] GetFieldDefinitions()
        {
            return m_getFieldDefinitions().GroupBy(d => d.Name).Select(g => g.First()).ToArray();
        }

        public bool Suits(ReportContext context)
        {
            return context != null && (!RequiresProject || context.ProjectId != Guid.Empty);
        }

        public override string ToString() => NameAndExtension;
    }

    public class ReportFieldDefinition
    {
        public ReportFieldDefinition(string name, AlignmentHorizontal alignment = AlignmentHorizontal.Left, bool isVisible = true)
        {
            Name = name;
            Alignment = alignment;
            IsVisible = isVisible;
        }

        public string Name { get; }
        public AlignmentHorizontal Alignment { get; }
        public bool IsVisible { get; }
    }

    public class ReportOptionDefinition
    {
        public ReportOptionDefinition(int option, string caption, string defaultValue)
        {
            Option = option;
            Caption = caption;
            DefaultValue = defaultValue;
        }

        public int Option { get; }
        public string Caption { get; }
        public string DefaultValue { get; }
    }

    /// <summary>The report types of the program's reporters, by key.</summary>
    public class ReportTemplateTypes : KeyedCollection<int, ReportTemplateType>
    {
        protected override int GetKeyForItem(ReportTemplateType item) => item.Key;

        public ReportTemplateType GetReportTemplateType(int key)
        {
            if (!Contains(key))
                throw new ArgumentException("There is no report type with key " + key + ".", nameof(key));
            return this[key];
        }
    }

    /// <summary>Makes the reports of one type. Any class with a parameterless constructor that
    /// implements it in the program's assemblies is found by ReportInterfaceConsumer.</summary>
    public interface IReporter
    {
        ReportTemplateType ReportTemplateType { get; }

        /// <summary>Writes the report file; called on a pool thread.</summary>
        void CreateReport(ReportContext context, string fileName, ReportTemplate template);
    }
}
