/*
 * Holds one value for each option a report template's type defines, built by Merge from stored
 * values keyed by option number, with the type's default filling any gap. GetValues turns the list
 * back into such a dictionary, so a copied template can be merged afresh, and GetValue looks up a
 * single value.
 */
using System.Collections.Generic;
using Csla;

namespace Dravidor.Cooperative.Business
{
    /// <summary>The options of a report template, one per option the type defines, in its order.</summary>
    public class ReportTemplateOptions : BusinessBindingListBase<ReportTemplateOptions, ReportTemplateOption>
    {
        ReportTemplateOptions()
        {
            MarkAsChild();
            AllowNew = false;
            AllowRemove = false;
        }

        /// <summary>Stored values by option key; the type's default for the rest.</summary>
        internal static ReportTemplateOptions Merge(ReportTemplateType type, IDictionary<int, string> stored)
        {
            var list = new ReportTemplateOptions();
            // The list follows the order of type.OptionDefinitions. Stored keys the type no longer
            // defines are dropped, so the next save no longer writes them.
            foreach (ReportOptionDefinition definition in type.OptionDefinitions)
                list.Add(ReportTemplateOption.NewOption(definition,
                    stored.TryGetValue(definition.Option, out string value) ? value : definition.DefaultValue));
            return list;
        }

        internal Dictionary<int, string> GetValues()
        {
            var values = new Dictionary<int, string>();
            foreach (ReportTemplateOption option in this)
                values[option.Option] = option.Value;
            return values;
        }

        /// <summary>The option's value, or "" when the type has no such option.</summary>
        public string GetValue(int option)
        {
            foreach (ReportTemplateOption o in this)
                if (o.Option == option)
                    return o.Value;
            // The return value is the same as for an option whose value is empty, so a caller
            // cannot tell the two apart.
            return string.Empty;
        }
    }

    /// <summary>One option of a report template: the type's key and caption, and the template's value.</summary>
    public class ReportTemplateOption : BusinessBase<ReportTemplateOption>
    {
        public static readonly PropertyInfo<int> OptionProperty = RegisterProperty<int>(nameof(Option));
        public static readonly PropertyInfo<string> CaptionProperty = RegisterProperty<string>(nameof(Caption));
        public static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(nameof(Value));

        ReportTemplateOption()
        {
        }

        public int Option => GetProperty(OptionProperty);

        public string Caption => GetProperty(CaptionProperty);

        public string Value
        {
            get => GetProperty(ValueProperty);
            set => SetProperty(ValueProperty, value);
        }

        public override string ToString() => Caption;

        internal static ReportTemplateOption NewOption(ReportOptionDefinition definition, string value)
        {
            var option = new ReportTemplateOption();
            option.LoadProperty(OptionProperty, definition.Option);
            option.LoadProperty(CaptionProperty, definition.Caption);
            // A null value or default becomes "", so Value is never null when created.
            option.LoadProperty(ValueProperty, value ?? string.Empty);
            option.MarkAsChild();
            // The option is marked old because the template's Write inserts every option row
            // regardless of its state.
            option.MarkOld();
            return option;
        }
    }
}
