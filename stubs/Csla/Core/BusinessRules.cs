// Stand-in for CSLA .NET (not the real library): the rules of one business object.
using System;
using System.Collections.Generic;
using Csla.Validation;

namespace Csla.Core
{
    public class BusinessRules
    {
        class Rule
        {
            public IPropertyInfo Property;
            public Func<string> Check;
        }

        readonly List<Rule> m_rules = new List<Rule>();
        readonly Func<object> m_target;

        internal BusinessRules(Func<object> target)
        {
            m_target = target;
        }

        public BrokenRulesCollection BrokenRules { get; } = new BrokenRulesCollection();

        /// <summary>The rule returns null while the value is fine, else the message to show.</summary>
        public void AddRule(IPropertyInfo property, Func<string> rule)
        {
            m_rules.Add(new Rule { Property = property, Check = rule });
        }

        /// <summary>
        /// AddRequired and AddMaxLength exist only in this stub. CSLA adds such checks as rule
        /// objects (CommonRules.Required, CommonRules.MaxLength) passed to AddRule.
        /// </summary>
        public void AddRequired(IPropertyInfo property)
        {
            AddRule(property, () => string.IsNullOrWhiteSpace(ReadValue(property) as string) ? property.FriendlyName + " is required." : null);
        }

        public void AddMaxLength(PropertyInfo<string> property, int max)
        {
            AddRule(property, () => ((ReadValue(property) as string) ?? string.Empty).Length > max
                ? string.Format("{0} can not be longer than {1} characters.", property.FriendlyName, max) : null);
        }

        object ReadValue(IPropertyInfo property)
        {
            return ((BusinessBase)m_target()).ReadValue(property);
        }

        internal void CheckRules()
        {
            BrokenRules.Clear();
            foreach (Rule rule in m_rules)
            {
                string message = rule.Check();
                if (message != null)
                    BrokenRules.Add(new BrokenRule { Property = rule.Property.Name, Description = message });
            }
        }
    }
}
