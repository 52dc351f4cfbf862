// Stand-in for the maker's library (Dravidor.Windows): replacing a bound combo box's list safely.
using System.Linq;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    public static class ComboBoxExtensions
    {
        /// <summary>Sets the list without the combo writing a transient selection into the bound object; the bound value is then read back.</summary>
        public static void SuspendBindingsAndSetDataSource(this ComboBox comboBox, object dataSource)
            => WithoutBindings(comboBox, () => comboBox.DataSource = dataSource);

        /// <summary>As above, where source is the combo's DataSource and gets the new list.</summary>
        public static void SuspendBindingsAndSetDataSource(this ComboBox comboBox, BindingSource source, object dataSource)
            => WithoutBindings(comboBox, () => source.DataSource = dataSource);

        private static void WithoutBindings(ComboBox comboBox, System.Action setList)
        {
            var bindings = comboBox.DataBindings.Cast<Binding>().ToArray();
            var modes = bindings.Select(b => b.DataSourceUpdateMode).ToArray();
            foreach (var binding in bindings)
                binding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            try
            {
                setList();
            }
            finally
            {
                for (int i = 0; i < bindings.Length; i++)
                {
                    bindings[i].ReadValue();
                    bindings[i].DataSourceUpdateMode = modes[i];
                }
            }
        }
    }
}
