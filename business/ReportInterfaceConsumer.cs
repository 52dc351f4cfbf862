using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The report interfaces of the program: every class implementing IReporter in the business
    /// assembly and in the loaded assemblies that reference it, found by reflection once. A type
    /// that fails to load surfaces as ReflectionTypeLoadException (and Instance is tried again on
    /// the next read).
    /// </summary>
    public sealed class ReportInterfaceConsumer
    {
        static readonly object s_lock = new object();
        static ReportInterfaceConsumer s_instance;
        readonly Dictionary<int, IReporter> m_reporters = new Dictionary<int, IReporter>();

        ReportInterfaceConsumer()
        {
            Assembly business = typeof(IReporter).Assembly;
            string businessName = business.GetName().Name;
            IEnumerable<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == businessName))
                .Concat(new[] { business })
                .Distinct();

            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract || type.IsInterface || !typeof(IReporter).IsAssignableFrom(type)
                        || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                        continue;
                    IReporter reporter = (IReporter)Activator.CreateInstance(type, true);
                    ReportTemplateTypes.Add(reporter.ReportTemplateType);
                    m_reporters.Add(reporter.ReportTemplateType.Key, reporter);
                }
            }
        }

        public static ReportInterfaceConsumer Instance
        {
            get
            {
                lock (s_lock)
                    return s_instance ?? (s_instance = new ReportInterfaceConsumer());
            }
        }

        public ReportTemplateTypes ReportTemplateTypes { get; } = new ReportTemplateTypes();

        /// <summary>The report types that suit the context, by key; empty for no context.</summary>
        public ReportLinks GetReportLinks(ReportContext context)
        {
            var links = new ReportLinks();
            foreach (ReportTemplateType type in ReportTemplateTypes.Where(t => t.Suits(context)).OrderBy(t => t.Key))
                links.Add(new ReportLink(type));
            return links;
        }

        public IReporter GetReporter(int reportTemplateTypeKey)
        {
            if (!m_reporters.TryGetValue(reportTemplateTypeKey, out IReporter reporter))
                throw new ArgumentException("There is no reporter for report type " + reportTemplateTypeKey + ".", nameof(reportTemplateTypeKey));
            return reporter;
        }
    }
}
