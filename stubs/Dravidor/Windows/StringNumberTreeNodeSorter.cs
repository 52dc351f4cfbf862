// Stand-in for the maker's library (Dravidor.Windows): number-aware order of tree nodes.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>Orders TreeNodes by Text with digit runs compared as numbers ("A2" before "A10").</summary>
    public class StringNumberTreeNodeSorter : IComparer
    {
        public int Compare(object x, object y) => CompareNatural((x as TreeNode)?.Text ?? "", (y as TreeNode)?.Text ?? "");

        private static int CompareNatural(string a, string b)
        {
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    string na = a.Substring(si, i - si).TrimStart('0'), nb = b.Substring(sj, j - sj).TrimStart('0');
                    int c = na.Length != nb.Length ? na.Length.CompareTo(nb.Length) : string.CompareOrdinal(na, nb);
                    if (c != 0)
                        return c;
                }
                else
                {
                    int c = string.Compare(a, i, b, j, 1, StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0)
                        return c;
                    i++;
                    j++;
                }
            }
            int rest = (a.Length - i).CompareTo(b.Length - j);
            return rest != 0 ? rest : string.Compare(a, b, StringComparison.CurrentCulture);
        }
    }
}
