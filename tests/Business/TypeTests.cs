/*
 * Checks the categorical data type cache against rows written straight into the database. A cached
 * object stays the same instance until InvalidateCache is called, and only then does the next read
 * load changed rows. The helper inserts a type and its values with plain SQL, so the business
 * layer sees them only through its own loading.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests.Business
{
    /// <summary>Property types, unit types and categorical data types.</summary>
    [Collection(DatabaseCollection.Name)]
    public class TypeTests
    {
        readonly TestDatabase m_database;

        public TypeTests(TestDatabase database)
        {
            m_database = database;
        }

        Guid InsertCategoricalDataType(string name, bool isFlags, params string[] values)
        {
            Guid id = Guid.NewGuid();
            m_database.Execute("insert into categorical_data_type (id, name, is_flags) values (@id, @name, @isFlags)",
                "@id", id, "@name", name, "@isFlags", isFlags);
            // Value i gets the code 1 shifted left by i, so the codes run 1, 2, 4 and so on and
            // can be combined when the type is flags. Sort order follows the argument order.
            for (int i = 0; i < values.Length; i++)
                m_database.Execute("insert into categorical_data_type_value (categorical_data_type_id, code, value, sort_order) " +
                    "values (@id, @code, @value, @sortOrder)", "@id", id, "@code", 1L << i, "@value", values[i], "@sortOrder", i);
            return id;
        }

        [Fact]
        public async Task CategoricalDataTypeCacheIsReloadedAfterInvalidation()
        {
            Guid id = InsertCategoricalDataType(TestDatabase.Unique("Finish"), true, "Painted", "Galvanised");
            // The cache is cleared first so that the type just inserted is loaded, and not missed
            // by a cache filled earlier.
            CategoricalDataType.InvalidateCache();
            CategoricalDataType cached = CategoricalDataType.GetCachedCategoricalDataType(id);
            Assert.True(cached.IsFlags);
            Assert.Equal(new[] { 1L, 2L }, cached.Values.Select(v => v.Code));

            m_database.Execute("update categorical_data_type_value set value = 'Primed' where categorical_data_type_id = @id and code = 1", "@id", id);
            // The database change is not seen yet: the same cached instance comes back.
            Assert.Same(cached, CategoricalDataType.GetCachedCategoricalDataType(id));
            CategoricalDataType.InvalidateCache();
            // After invalidation the next read reloads, so code 1 now reads "Primed".
            Assert.Equal("Primed", CategoricalDataType.GetCachedCategoricalDataType(id).Values[0].Value);

            CategoricalDataTypeList list = await CategoricalDataTypeList.GetListAsync(includeUnknown: true);
            // With includeUnknown, an extra entry comes before the real types.
            Assert.Equal(Guid.Empty, list[0].Id);
            Assert.Contains(list, c => c.Id == id);
        }
    }
}
