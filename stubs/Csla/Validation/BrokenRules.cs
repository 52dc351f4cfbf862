// Stand-in for CSLA .NET (not the real library): broken validation rules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Csla.Validation
{
    public class BrokenRule
    {
        public string Property { get; internal set; }
        public string Description { get; internal set; }

        public override string ToString() => Description;
    }

    public class BrokenRulesCollection : List<BrokenRule>
    {
        public override string ToString()
        {
            return string.Join(Environment.NewLine, this.Select(r => r.Description));
        }
    }

    /// <summary>Thrown when an invalid object is saved.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }
}
