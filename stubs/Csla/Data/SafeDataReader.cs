// Stand-in for CSLA .NET (not the real library): a data reader that reads NULL as an empty value.
using System;
using System.Data;

namespace Csla.Data
{
    /// <summary>
    /// Unlike the CSLA SafeDataReader, which implements IDataReader and can also read by ordinal,
    /// this one reads only by column name and has only the members shown.
    /// </summary>
    public class SafeDataReader : IDisposable
    {
        readonly IDataReader m_reader;

        public SafeDataReader(IDataReader reader)
        {
            m_reader = reader;
        }

        public bool Read() => m_reader.Read();
        public bool IsDBNull(string column) => m_reader.IsDBNull(m_reader.GetOrdinal(column));

        object Value(string column)
        {
            object value = m_reader.GetValue(m_reader.GetOrdinal(column));
            return value == DBNull.Value ? null : value;
        }

        public string GetString(string column) => Value(column)?.ToString() ?? string.Empty;
        public Guid GetGuid(string column) => (Guid?)Value(column) ?? Guid.Empty;
        public int GetInt32(string column) => Convert.ToInt32(Value(column) ?? 0);
        public long GetInt64(string column) => Convert.ToInt64(Value(column) ?? 0L);
        public bool GetBoolean(string column) => (bool?)Value(column) ?? false;
        public decimal GetDecimal(string column) => Convert.ToDecimal(Value(column) ?? 0m);
        public decimal? GetNullableDecimal(string column) { object v = Value(column); return v == null ? (decimal?)null : Convert.ToDecimal(v); }
        public long? GetNullableInt64(string column) { object v = Value(column); return v == null ? (long?)null : Convert.ToInt64(v); }
        public DateTime? GetNullableDateTime(string column) => (DateTime?)Value(column);
        public Guid? GetNullableGuid(string column) => (Guid?)Value(column);
        public bool? GetNullableBoolean(string column) => (bool?)Value(column);

        public void Dispose()
        {
            m_reader.Dispose();
        }
    }
}
