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
        static readonly Guid MetreId = new Guid("c0000000-0000-4000-8000-000000000001");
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
            for (int i = 0; i < values.Length; i++)
                m_database.Execute("insert into categorical_data_type_value (categorical_data_type_id, code, value, sort_order) " +
                    "values (@id, @code, @value, @sortOrder)", "@id", id, "@code", 1L << i, "@value", values[i], "@sortOrder", i);
            return id;
        }

        [Fact]
        public async Task PropertyTypesSaveAndOneInUseCanNotBeDeleted()
        {
            string categoricalName = TestDatabase.Unique("Colours");
            Guid categoricalId = InsertCategoricalDataType(categoricalName, false, "Red", "Green");

            PropertyTypes propertyTypes = await PropertyTypes.GetPropertyTypesAsync();
            PropertyType colour = propertyTypes.AddNew();
            colour.Name = TestDatabase.Unique("Colour");
            colour.DataType = DataTypeEnum.CategoricalDataType;
            Assert.True(colour.IsDataTypeCategorical);
            Assert.False(colour.IsValid);
            colour.CategoricalDataTypeId = categoricalId;
            colour.UnitTypeId = MetreId;
            Assert.True(colour.IsValid);
            propertyTypes = await propertyTypes.SaveAsync();

            PropertyTypeInfo info = PropertyTypeList.GetList().Single(i => i.Id == colour.Id);
            Assert.Equal(categoricalName, info.DataTypeOrCategoricalDataTypeName);
            Assert.Equal("metre", info.UnitTypeName);

            colour = propertyTypes.Single(p => p.Id == colour.Id);
            colour.DataType = DataTypeEnum.Integer;
            Assert.Equal(Guid.Empty, colour.CategoricalDataTypeId);
            propertyTypes = await propertyTypes.SaveAsync();
            Assert.Equal(DataTypeEnum.Integer, PropertyTypeList.GetList().Single(i => i.Id == colour.Id).DataType);

            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Painted");
            genericClass.Properties.AddNew(PropertyTypeList.GetList().Single(i => i.Id == colour.Id));
            await genericClass.SaveAsync();

            propertyTypes.Remove(propertyTypes.Single(p => p.Id == colour.Id));
            await Assert.ThrowsAsync<InvalidOperationException>(() => propertyTypes.SaveAsync());
            Assert.Contains(PropertyTypeList.GetList(), i => i.Id == colour.Id);
        }

        [Fact]
        public async Task UnitTypesSaveAndBuiltInOrUsedOnesCanNotBeEdited()
        {
            UnitTypes unitTypes = await UnitTypes.GetUnitTypesAsync();
            UnitType metre = unitTypes.Single(u => u.Id == MetreId);
            Assert.False(metre.CanEdit);
            Assert.Throws<InvalidOperationException>(() => metre.Name = "meter");

            UnitType newton = unitTypes.AddNew();
            Assert.True(newton.CanEditId && newton.CanEdit);
            newton.Name = TestDatabase.Unique("newton");
            newton.Symbol = "N";
            await unitTypes.SaveAsync();

            UnitTypes reloaded = await UnitTypes.GetUnitTypesAsync();
            UnitType saved = reloaded.Single(u => u.Id == newton.Id);
            Assert.Equal("N", saved.Symbol);
            Assert.True(saved.CanEdit);
            Assert.False(saved.CanEditId);
            UnitTypeList list = await UnitTypeList.GetListAsync();
            Assert.Equal(Guid.Empty, list[0].Id);
            Assert.Contains(list, u => u.Id == newton.Id);

            PropertyTypes propertyTypes = await PropertyTypes.GetPropertyTypesAsync();
            PropertyType force = propertyTypes.AddNew();
            force.Name = TestDatabase.Unique("Force");
            force.DataType = DataTypeEnum.Decimal;
            force.UnitTypeId = newton.Id;
            await propertyTypes.SaveAsync();

            Assert.False((await UnitTypes.GetUnitTypesAsync()).Single(u => u.Id == newton.Id).CanEdit);
            // A rename of the copy loaded before the unit came into use is refused by the database.
            saved.Name = TestDatabase.Unique("kilonewton");
            await Assert.ThrowsAsync<InvalidOperationException>(() => reloaded.SaveAsync());
        }

        [Fact]
        public async Task CategoricalDataTypeCacheIsReloadedAfterInvalidation()
        {
            Guid id = InsertCategoricalDataType(TestDatabase.Unique("Finish"), true, "Painted", "Galvanised");
            CategoricalDataType.InvalidateCache();
            CategoricalDataType cached = CategoricalDataType.GetCachedCategoricalDataType(id);
            Assert.True(cached.IsFlags);
            Assert.Equal(new[] { 1L, 2L }, cached.Values.Select(v => v.Code));

            m_database.Execute("update categorical_data_type_value set value = 'Primed' where categorical_data_type_id = @id and code = 1", "@id", id);
            Assert.Same(cached, CategoricalDataType.GetCachedCategoricalDataType(id));
            CategoricalDataType.InvalidateCache();
            Assert.Equal("Primed", CategoricalDataType.GetCachedCategoricalDataType(id).Values[0].Value);

            CategoricalDataTypeList list = await CategoricalDataTypeList.GetListAsync(includeUnknown: true);
            Assert.Equal(Guid.Empty, list[0].Id);
            Assert.Contains(list, c => c.Id == id);
        }
    }
}
