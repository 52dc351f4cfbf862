/*
 * Loads the drawings of one job and orders them by drawing number in memory. The comparison reads
 * runs of digits as numbers and compares other characters one by one without case. CoDrawingNumber
 * carries that comparison, CoDrawingInfo holds one row, and CoDrawingList builds the sorted
 * read-only list on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>A drawing number; sorts naturally ("A-2" before "A-10").</summary>
    public class CoDrawingNumber : IComparable, IComparable<CoDrawingNumber>
    {
        public CoDrawingNumber(string value)
        {
            // Value is never null, so CompareTo can index it without checks.
            Value = value ?? string.Empty;
        }

        public string Value { get; }

        public override string ToString() => Value;

        /// <summary>
        /// Any other object, or null, is treated as null, and this instance sorts after it.
        /// </summary>
        public int CompareTo(object obj) => CompareTo(obj as CoDrawingNumber);

        public int CompareTo(CoDrawingNumber other)
        {
            if (other == null)
                return 1;
            string a = Value, b = other.Value;
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int startA = i, startB = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    // Leading zeros are dropped, and the longer digit run is the larger number;
                    // runs of equal length are compared digit by digit. E.g. "2" against "10"
                    // gives -1, and "007" equals "7". Runs of any length work, since no number is
                    // parsed.
                    string digitsA = a.Substring(startA, i - startA).TrimStart('0'), digitsB = b.Substring(startB, j - startB).TrimStart('0');
                    int result = digitsA.Length != digitsB.Length ? digitsA.Length.CompareTo(digitsB.Length) : string.CompareOrdinal(digitsA, digitsB);
                    if (result != 0)
                        return result;
                }
                else
                {
                    // Other characters compare one at a time, culture-aware and ignoring case, so
                    // "a" and "A" are equal.
                    int result = string.Compare(a[i].ToString(), b[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }
            // When one value runs out, the one with more left sorts last, so "A" comes before
            // "A-1". Values that differ only in case or leading zeros compare as 0.
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }

    /// <summary>A drawing of a job (read-only; rows of the drawing table).</summary>
    public class CoDrawingInfo : ReadOnlyBase<CoDrawingInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<CoDrawingNumber> NumberProperty = RegisterProperty<CoDrawingNumber>(nameof(Number));

        CoDrawingInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public CoDrawingNumber Number => GetProperty(NumberProperty);

        public override string ToString() => Number.Value;

        internal static CoDrawingInfo Fetch(SafeDataReader dr)
        {
            var info = new CoDrawingInfo();
            info.LoadProperty(IdProperty, dr.GetGuid("id"));
            info.LoadProperty(NumberProperty, new CoDrawingNumber(dr.GetString("number")));
            return info;
        }
    }

    /// <summary>The drawings of a job, by number.</summary>
    public class CoDrawingList : ReadOnlyListBase<CoDrawingList, CoDrawingInfo>
    {
        CoDrawingList() { }

        public static Task<CoDrawingList> GetListByJobAsync(Guid jobId)
        {
            return Task.Run(() =>
            {
                var list = new CoDrawingList();
                list.IsReadOnly = false;
                using (NpgsqlConnection cn = Db.Open())
                using (var dr = new SafeDataReader(Db.Command(cn, "select id, number from drawing where job_id = @jobId", "@jobId", jobId).ExecuteReader()))
                {
                    var infos = new List<CoDrawingInfo>();
                    while (dr.Read())
                        infos.Add(CoDrawingInfo.Fetch(dr));
                    // Sorted here rather than in SQL, because a plain text order would put "A-10"
                    // before "A-2".
                    infos.Sort((x, y) => x.Number.CompareTo(y.Number));
                    foreach (CoDrawingInfo info in infos)
                        list.Add(info);
                }
                list.IsReadOnly = true;
                return list;
            });
        }
    }
}
