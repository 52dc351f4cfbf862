// Stand-in for the maker's library (Dravidor.Business): display/value pairs for combo boxes.
using System.Collections.Generic;

namespace Dravidor.Business
{
    /// <summary>An item bound with DisplayMember "Display" and ValueMember "Value".</summary>
    public interface IDisplayValueItem
    {
        string Display { get; }
        object Value { get; }
    }

    public class DisplayValueItemBase<T> : IDisplayValueItem
    {
        public DisplayValueItemBase(string display, T value)
        {
            Display = display;
            Value = value;
        }

        public string Display { get; }
        public T Value { get; }
        object IDisplayValueItem.Value => Value;

        public override string ToString() => Display;
    }

    public class DisplayValueItem : DisplayValueItemBase<object>
    {
        public DisplayValueItem(string display, object value) : base(display, value)
        {
        }
    }

    /// <summary>
    /// A list of display/value items (typed items of any DisplayValueItemBase&lt;T&gt;, so the
    /// binding finds Display and Value on the list's item type IDisplayValueItem).
    /// </summary>
    public class DisplayValueItems : List<IDisplayValueItem>
    {
        public void Add(string display, object value) => Add(new DisplayValueItem(display, value));
    }
}
