using System;
using System.Linq;
using System.Threading.Tasks;
using Csla.Validation;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests.Business
{
    [Collection(DatabaseCollection.Name)]
    public class GenericClassTests
    {
        /// <summary>Saves new property types with unique names and returns their infos in the given order.</summary>
        internal static async Task<PropertyTypeInfo[]> NewPropertyTypesAsync(params DataTypeEnum[] dataTypes)
        {
            PropertyTypes propertyTypes = await PropertyTypes.GetPropertyTypesAsync();
            string[] names = dataTypes.Select(t => TestDatabase.Unique(t.ToString())).ToArray();
            for (int i = 0; i < dataTypes.Length; i++)
            {
                PropertyType propertyType = propertyTypes.AddNew();
                propertyType.Name = names[i];
                propertyType.DataType = dataTypes[i];
            }
            await propertyTypes.SaveAsync();
            PropertyTypeList list = PropertyTypeList.GetList();
            return names.Select(n => list.Single(i => i.Name == n)).ToArray();
        }

        static async Task<GenericClass> NewSavedClassAsync(params PropertyTypeInfo[] propertyTypes)
        {
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Class");
            foreach (PropertyTypeInfo propertyType in propertyTypes)
                genericClass.Properties.AddNew(propertyType);
            return await genericClass.SaveAsync();
        }

        static string[] NamesInOrder(GenericClass genericClass) =>
            genericClass.Properties.OrderBy(p => p.SortOrder).Select(p => p.PropertyTypeName).ToArray();

        [Fact]
        public async Task ClassWithOrderedPropertiesSavesAndReloadsTheSame()
        {
            PropertyTypeInfo[] types = await NewPropertyTypesAsync(DataTypeEnum.Decimal, DataTypeEnum.TextualShort, DataTypeEnum.Integer);
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Beam");
            foreach (PropertyTypeInfo type in types)
                genericClass.Properties.AddNew(type);
            Assert.Same(genericClass.Properties[0], genericClass.Properties.AddNew(types[0]));
            genericClass.Properties[0].MinDecimalValue = 1.5m;
            genericClass.Properties[0].MaxDecimalValue = 20m;
            genericClass.Properties[1].MaxStringLength = 40;
            genericClass.Properties[2].IsDeprecated = true;

            GenericClass saved = await genericClass.SaveAsync();
            Assert.NotSame(genericClass, saved);
            Assert.False(saved.IsNew || saved.IsDirty);

            GenericClass loaded = await GenericClass.GetGenericClassAsync(saved.Id);
            Assert.Equal(saved.Name, loaded.Name);
            Assert.Equal(types.Select(t => t.Name), NamesInOrder(loaded));
            Assert.Equal(new[] { 0, 1, 2 }, loaded.Properties.Select(p => p.SortOrder).OrderBy(s => s));
            GenericClassProperty length = loaded.Properties.Single(p => p.PropertyTypeId == types[0].Id);
            Assert.Equal(1.5m, length.MinDecimalValue);
            Assert.Equal("20", length.Maximum);
            Assert.Equal(DataTypeEnum.Decimal.GetDisplay(), length.DataTypeOrCategoricalDataTypeName);
            Assert.True(length.IsDataTypeDecimal);
            Assert.Equal(40, loaded.Properties.Single(p => p.PropertyTypeId == types[1].Id).MaxStringLength);
            Assert.True(loaded.Properties.Single(p => p.PropertyTypeId == types[2].Id).IsDeprecated);
            Assert.Equal(loaded.Name, GenericClassList.GetList(true, new[] { loaded.Id }).Single().Name);
        }

        [Fact]
        public async Task MovingAndRemovingPropertiesRenumbers()
        {
            PropertyTypeInfo[] types = await NewPropertyTypesAsync(DataTypeEnum.TextualShort, DataTypeEnum.Integer, DataTypeEnum.Date);
            GenericClass genericClass = await NewSavedClassAsync(types);
            GenericClassProperties properties = genericClass.Properties;
            GenericClassProperty first = properties[0], second = properties[1], third = properties[2];

            properties.MoveDown(first);
            properties.MoveUp(third);
            properties.MoveUp(second);
            Assert.Equal(new[] { 0, 2, 1 }, new[] { second.SortOrder, first.SortOrder, third.SortOrder });

            properties.Remove(third);
            Assert.Equal(new[] { 0, 1 }, new[] { second.SortOrder, first.SortOrder });

            genericClass = await genericClass.SaveAsync();
            GenericClass loaded = GenericClass.GetGenericClass(genericClass.Id);
            Assert.Equal(new[] { types[1].Name, types[0].Name }, NamesInOrder(loaded));
        }

        [Fact]
        public async Task BrokenRulesAndDuplicateNamesBlockSaving()
        {
            PropertyTypeInfo[] types = await NewPropertyTypesAsync(DataTypeEnum.TextualShort);
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Rules");
            GenericClassProperty property = genericClass.Properties.AddNew(types[0]);
            property.MinStringLength = 10;
            property.MaxStringLength = 5;
            Assert.False(genericClass.IsValid);
            await Assert.ThrowsAsync<ValidationException>(() => genericClass.SaveAsync());

            property.MaxStringLength = 0;
            Assert.True(genericClass.IsValid);
            await genericClass.SaveAsync();

            GenericClass duplicate = GenericClass.NewGenericClass();
            duplicate.Name = genericClass.Name.ToUpperInvariant();
            await Assert.ThrowsAsync<InvalidOperationException>(() => duplicate.SaveAsync());
        }

        [Fact]
        public async Task DeleteRemovesAClassButTheFolderClassStaysAndKeepsItsName()
        {
            PropertyTypeInfo[] types = await NewPropertyTypesAsync(DataTypeEnum.Integer);
            GenericClass genericClass = await NewSavedClassAsync(types);
            await GenericClass.DeleteGenericClassAsync(genericClass.Id);
            Assert.Null(GenericClassList.GetList(true, null).GetItem(genericClass.Id));
            Assert.Throws<InvalidOperationException>(() => GenericClass.GetGenericClass(genericClass.Id));

            await Assert.ThrowsAsync<InvalidOperationException>(() => GenericClass.DeleteGenericClassAsync(GenericClass.FOLDER_ID));
            GenericClass folder = GenericClass.GetGenericClass(GenericClass.FOLDER_ID);
            Assert.Equal("Folder", folder.Name);
            Assert.True(folder.IsNameReadOnly);
            folder.Name = "Renamed";
            Assert.False(folder.IsValid);
            Assert.NotNull(GenericClassList.GetList(true, null).GetItem(GenericClass.FOLDER_ID));
            Assert.Null(GenericClassList.GetList(false, null).GetItem(GenericClass.FOLDER_ID));
        }

        [Fact]
        public async Task CopyGetsNewIdsAndMapMatchesPropertiesByType()
        {
            PropertyTypeInfo[] types = await NewPropertyTypesAsync(DataTypeEnum.TextualShort, DataTypeEnum.Integer, DataTypeEnum.Date);
            GenericClass source = await NewSavedClassAsync(types[0], types[1]);

            GenericClass copy = GenericClass.NewGenericClass(source);
            Assert.True(copy.IsNew);
            Assert.NotEqual(source.Id, copy.Id);
            Assert.Equal(NamesInOrder(source), NamesInOrder(copy));
            Assert.Empty(copy.Properties.Select(p => p.Id).Intersect(source.Properties.Select(p => p.Id)));
            copy = await copy.SaveAsync();

            GenericClass target = await NewSavedClassAsync(types[2], types[1]);
            GenericClassMap map = GenericClassMap.GetGenericClassMap(target);
            map.MatchProperties(source);
            Assert.Equal(target.Name, map.Name);
            Assert.Equal(new[] { types[2].Id, types[1].Id }, map.Properties.Select(p => p.PropertyTypeId));
            Assert.Equal(new[] { Guid.Empty, types[1].Id }, map.Properties.Select(p => p.MappedPropertyTypeId));
        }
    }
}
