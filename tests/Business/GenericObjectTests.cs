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
    public class GenericObjectTests
    {
        readonly TestDatabase m_db;

        public GenericObjectTests(TestDatabase db)
        {
            m_db = db;
        }

        Guid NewProject() => m_db.InsertProject(TestDatabase.Unique("P"), "Test project");

        /// <summary>A categorical property type (red = 1, green = 2, blue = 4) and its info.</summary>
        async Task<PropertyTypeInfo> NewCategoricalPropertyTypeAsync(bool isFlags)
        {
            Guid categoricalId = Guid.NewGuid();
            m_db.Execute("insert into categorical_data_type (id, name, is_flags) values (@id, 'Colour', @flags)", "@id", categoricalId, "@flags", isFlags);
            m_db.Execute("insert into categorical_data_type_value (categorical_data_type_id, code, value, sort_order) values (@id, 1, 'red', 0), (@id, 2, 'green', 1), (@id, 4, 'blue', 2)", "@id", categoricalId);
            PropertyTypes propertyTypes = await PropertyTypes.GetPropertyTypesAsync();
            PropertyType propertyType = propertyTypes.AddNew();
            propertyType.Name = TestDatabase.Unique("Colour");
            propertyType.DataType = DataTypeEnum.CategoricalDataType;
            propertyType.CategoricalDataTypeId = categoricalId;
            await propertyTypes.SaveAsync();
            return PropertyTypeList.GetList().Single(i => i.Name == propertyType.Name);
        }

        static async Task<GenericClass> NewClassAsync(params PropertyTypeInfo[] propertyTypes)
        {
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Class");
            foreach (PropertyTypeInfo propertyType in propertyTypes)
                genericClass.Properties.AddNew(propertyType);
            return await genericClass.SaveAsync();
        }

        static ProjectGenericObject NewObject(Guid projectId, GenericClass genericClass, string name, Guid parentId = default)
        {
            IGenericObject genericObject = GenericObjectBase.NewGenericObject(GenericObjectType.Project, projectId, genericClass, parentId);
            genericObject.GenericObject.Name = name;
            return (ProjectGenericObject)genericObject;
        }

        [Fact]
        public async Task ValuesOfEveryDataTypeSaveAndReadBackAndShowInGridAndPreview()
        {
            DataTypeEnum[] simpleTypes = Enum.GetValues(typeof(DataTypeEnum)).Cast<DataTypeEnum>().Distinct()
                .Where(t => t != DataTypeEnum.False && t != DataTypeEnum.CategoricalDataType).ToArray();
            PropertyTypeInfo[] types = (await GenericClassTests.NewPropertyTypesAsync(simpleTypes))
                .Concat(new[] { await NewCategoricalPropertyTypeAsync(false), await NewCategoricalPropertyTypeAsync(true) }).ToArray();
            GenericClass genericClass = await NewClassAsync(types);
            Guid projectId = NewProject();
            ProjectGenericObject item = NewObject(projectId, genericClass, "All types");
            GenericObjectProperties properties = item.GenericObject.Properties;
            Assert.Equal(types.Length, properties.Count);
            GenericObjectProperty Of(DataTypeEnum t, int i = 0) => properties.Where(p => p.PropertyTypeDataType == t).ElementAt(i);

            var date = new DateTime(2024, 2, 29);
            var guid = Guid.NewGuid();
            foreach (GenericObjectProperty p in properties.Where(p => p.PropertyTypeDataType.IsString()))
                p.StringValue = "text " + p.PropertyTypeDataType;
            Of(DataTypeEnum.Boolean).BoolValue = true;
            Of(DataTypeEnum.CheckBox).BoolValue = false;
            Of(DataTypeEnum.CheckBoxLiteral).BoolValue = null;
            Of(DataTypeEnum.Integer).IntegerValue = -9000000000L;
            Of(DataTypeEnum.Decimal).DecimalValue = 12.345m;
            Of(DataTypeEnum.Date).DateTimeValue = date;
            Of(DataTypeEnum.GUID).GuidValue = guid;
            Of(DataTypeEnum.CategoricalDataType, 0).IntegerValue = 2;
            Of(DataTypeEnum.CategoricalDataType, 1).IntegerValue = 1 | 4;
            item = (ProjectGenericObject)await ((IGenericObject)item).SaveAsync();

            var loaded = (ProjectGenericObject)await GenericObjectBase.GetGenericObjectAsync(item.Id, GenericObjectType.Project);
            Assert.Equal(projectId, loaded.ProjectId);
            Assert.Same(loaded, loaded.GenericObject.IGenericObject);
            properties = loaded.GenericObject.Properties;
            Assert.Equal(types.Select(t => t.Id), properties.Select(p => p.PropertyTypeId));
            foreach (GenericObjectProperty p in properties.Where(p => p.PropertyTypeDataType.IsString()))
                Assert.Equal("text " + p.PropertyTypeDataType, p.StringValue);
            Assert.Equal(new bool?[] { true, false, null },
                new[] { DataTypeEnum.Boolean, DataTypeEnum.CheckBox, DataTypeEnum.CheckBoxLiteral }.Select(t => Of(t).BoolValue));
            Assert.Equal(-9000000000L, Of(DataTypeEnum.Integer).IntegerValue);
            Assert.Equal(12.345m, Of(DataTypeEnum.Decimal).DecimalValue);
            Assert.Equal(date, Of(DataTypeEnum.Date).DateTimeValue);
            Assert.Equal(guid, Of(DataTypeEnum.GUID).GuidValue);
            Assert.Equal(2, Of(DataTypeEnum.CategoricalDataType, 0).IntegerValue);
            Assert.True(Of(DataTypeEnum.CategoricalDataType, 1).CategoricalDataTypeIsFlags);

            // Grid: text kinds and flags as text, one date, three check boxes, one combo code.
            PropertyInfoFriendlyName[] columns = loaded.GetNumberedProperties();
            Assert.Equal(types.Length - 3, columns.Length);
            Assert.Equal(types.Where(t => !new[] { DataTypeEnum.Integer, DataTypeEnum.Decimal, DataTypeEnum.GUID }.Contains(t.DataType)).Select(t => t.Name),
                columns.Select(c => c.FriendlyName));
            Assert.Equal(new[] { "DateProperty00", "CodeProperty00" },
                columns.Where(c => c.Property.PropertyTypeDataType == DataTypeEnum.Date || c.Property.PropertyTypeDataType == DataTypeEnum.CategoricalDataType && !c.Property.CategoricalDataTypeIsFlags)
                    .Select(c => c.PropertyInfo.Name));
            Assert.Equal("text TextualShort", loaded.TextProperty00);
            Assert.Equal("red, blue", loaded.TextProperty07);
            Assert.Equal(date, loaded.DateProperty00);
            Assert.Equal(2L, loaded.CodeProperty00);
            loaded.CheckProperty02 = true;
            Assert.True(Of(DataTypeEnum.CheckBoxLiteral).BoolValue);

            ProjectGenericObjectData data = (await ProjectGenericObjectDatas.GetAsync(projectId)).GetGenericObjectData(item.Id);
            Assert.Equal("All types", data.Name);
            Assert.Equal(new[] { "On", "No", "-9000000000", "12.345", "green", "red, blue" },
                data.Rows.Where(r => r.Value.Length > 0 && !r.Value.StartsWith("text") && r.Value != guid.ToString() && r.Value != date.ToShortDateString()).Select(r => r.Value));
        }

        [Fact]
        public async Task BrokenLimitsBlockSaving()
        {
            PropertyTypeInfo[] types = await GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.TextualShort, DataTypeEnum.Integer, DataTypeEnum.Decimal);
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Limits");
            foreach (PropertyTypeInfo type in types)
                genericClass.Properties.AddNew(type);
            genericClass.Properties[0].MaxStringLength = 5;
            genericClass.Properties[1].MinIntegerValue = 1;
            genericClass.Properties[1].MaxIntegerValue = 10;
            genericClass.Properties[2].MaxDecimalValue = 2.5m;
            genericClass = await genericClass.SaveAsync();

            ProjectGenericObject item = NewObject(NewProject(), genericClass, "Limited");
            GenericObjectProperties properties = item.GenericObject.Properties;
            properties[1].IntegerValue = 5;
            Assert.True(item.IsValid);
            properties[0].StringValue = "too long";
            properties[1].IntegerValue = 11;
            properties[2].DecimalValue = 2.6m;
            Assert.False(properties[0].IsValid || properties[1].IsValid || properties[2].IsValid);
            await Assert.ThrowsAsync<ValidationException>(() => item.SaveAsync());

            properties[0].StringValue = "short";
            properties[1].IntegerValue = 10;
            properties[2].DecimalValue = 2.5m;
            Assert.True(item.IsValid);
            await item.SaveAsync();
        }

        [Fact]
        public async Task FolderTreePathsAncestryMovesCopiesAndDeletes()
        {
            GenericClass folderClass = GenericClass.GetGenericClass(GenericClass.FOLDER_ID);
            GenericClass genericClass = await NewClassAsync(await GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.TextualShort));
            Guid projectId = NewProject();
            IGenericObject a = await NewObject(projectId, folderClass, "A").SaveAsync();
            IGenericObject b = await NewObject(projectId, folderClass, "B", a.Id).SaveAsync();
            ProjectGenericObject x = NewObject(projectId, genericClass, "X", b.Id);
            x.GenericObject.Properties[0].StringValue = "value";
            x = await x.SaveAsync();

            GenericObjectList list = await GenericObjectList.GetListByProjectAsync(projectId);
            GenericObjectInfo xInfo = list.GetItem(x.Id);
            Assert.True(list.GetItem(a.Id).IsFolder);
            Assert.False(xInfo.IsFolder);
            Assert.Equal("/" + a.Id + "/" + b.Id + "/" + x.Id, xInfo.FullIdPath);
            Assert.Equal("A\\B", xInfo.PathSort);
            Assert.True(xInfo.IsAncestor(a.Id));
            Assert.False(list.GetItem(a.Id).IsAncestor(x.Id));

            Assert.Throws<InvalidOperationException>(() => GenericObject.UpdateParentGenericObjectId(a.Id, x.Id));
            GenericObject.UpdateParentGenericObjectId(x.Id, a.Id);
            xInfo.OnParentGenericObjectIdUpdated(a.Id);
            list.InvalidateCachedProperties();
            Assert.Equal("A", xInfo.PathSort);
            Assert.Equal(a.Id, GenericObjectList.GetListByProject(projectId).GetItem(x.Id).ParentGenericObjectId);

            IGenericObject copy = await GenericObjectBase.CreateNewCopyAndSaveAsync(x.Id, GenericObjectType.Project, true, list, false);
            IGenericObject copy2 = await GenericObjectBase.CreateNewCopyAndSaveAsync(x.Id, GenericObjectType.Project, true, GenericObjectList.GetListByProject(projectId), false);
            Assert.NotEqual(x.Id, copy.Id);
            Assert.Equal(new[] { "X (copy)", "X (copy) (2)" }, new[] { copy.GenericObject.Name, copy2.GenericObject.Name });
            IGenericObject copyLoaded = GenericObjectBase.GetGenericObject(copy.Id, GenericObjectType.Project);
            Assert.Equal("value", copyLoaded.GenericObject.Properties[0].StringValue);
            Assert.Equal(a.Id, GenericObjectList.GetListByProject(projectId).GetItem(copy.Id).ParentGenericObjectId);

            list.OnGenericObjectSaved(copy.GenericObject);
            Assert.Equal("A", list.GetItem(copy.Id).PathSort);

            await GenericObject.DeleteGenericObjectAsync(a.Id);
            Assert.Empty(GenericObjectList.GetListByProject(projectId));
        }

        [Fact]
        public async Task ConversionThroughAMapKeepsTheMappedValues()
        {
            PropertyTypeInfo[] types = await GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.TextualShort, DataTypeEnum.Integer, DataTypeEnum.Decimal);
            GenericClass source = await NewClassAsync(types[0], types[1]);
            GenericClass target = await NewClassAsync(types[2], types[0]);
            ProjectGenericObject item = NewObject(NewProject(), source, "Converted");
            item.GenericObject.Properties[0].StringValue = "kept";
            item.GenericObject.Properties[1].IntegerValue = 7;
            item = await item.SaveAsync();

            GenericClassMap map = GenericClassMap.GetGenericClassMap(target);
            map.MatchProperties(source);
            IGenericObject loaded = await GenericObjectBase.GetGenericObjectAsync(item.Id, GenericObjectType.Project);
            loaded.GenericObject.SetGenericClass(target, map);
            Assert.Equal(target.Name, loaded.GenericObject.GenericClassName);
            await loaded.SaveAsync();

            IGenericObject converted = GenericObjectBase.GetGenericObject(item.Id, GenericObjectType.Project);
            Assert.Equal(target.Id, converted.GenericObject.GenericClassId);
            Assert.Equal(new[] { types[2].Id, types[0].Id }, converted.GenericObject.Properties.Select(p => p.PropertyTypeId));
            Assert.Null(converted.GenericObject.Properties[0].DecimalValue);
            Assert.Equal("kept", converted.GenericObject.Properties[1].StringValue);
            Assert.Equal(1L, m_db.Execute("select count(*) from generic_object_value where generic_object_id = @id and string_value = 'kept'", "@id", item.Id));
            Assert.Equal(0L, m_db.Execute("select count(*) from generic_object_value where generic_object_id = @id and integer_value = 7", "@id", item.Id));
        }

        [Fact]
        public async Task ProjectObjectsOfAClassSaveTogetherAndSuggestTheirValues()
        {
            GenericClass genericClass = await NewClassAsync(await GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.TextualOpen, DataTypeEnum.CheckBox));
            GenericClass other = await NewClassAsync(await GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.TextualShort));
            GenericClass folderClass = GenericClass.GetGenericClass(GenericClass.FOLDER_ID);
            Guid projectId = NewProject();
            IGenericObject folder = await NewObject(projectId, folderClass, "Folder").SaveAsync();
            foreach (string name in new[] { "One", "Two", "Three" })
                await NewObject(projectId, genericClass, name, folder.Id).SaveAsync();
            await NewObject(projectId, other, "Other").SaveAsync();

            ProjectGenericObjects objects = await ProjectGenericObjects.GetProjectGenericObjectsAsync(projectId, genericClass.Id);
            Assert.Equal(new[] { "One", "Three", "Two" }, objects.Select(o => o.Name));
            objects.BeginEdit();
            objects[0].TextProperty00 = "beta";
            objects[1].TextProperty00 = "alpha";
            objects[2].GenericObject.Properties.GetGenericObjectProperty(objects[0].GenericObject.Properties[0].GenericClassPropertyId)
                .CopyFrom(objects[0].GenericObject.Properties[0], false);
            objects[2].CheckProperty00 = true;
            objects[2].Name = "Two renamed";
            objects.ApplyEdit();
            ProjectGenericObjects saved = await objects.SaveAsync();
            Assert.Equal(projectId, saved.ProjectId);
            Assert.False(saved.IsDirty);

            ProjectGenericObjects reloaded = await ProjectGenericObjects.GetProjectGenericObjectsAsync(projectId, genericClass.Id);
            Assert.Equal(new[] { "beta", "alpha", "beta" }, reloaded.Select(o => o.TextProperty00));
            Assert.Equal(new bool?[] { null, null, true }, reloaded.Select(o => o.CheckProperty00));
            Assert.Equal("Two renamed", reloaded[2].Name);
            Assert.Equal(new[] { "alpha", "beta" }, GenericObjectProperty.GetStringValues(reloaded[0].GenericObject.Properties[0].GenericClassPropertyId));
        }
    }
}
