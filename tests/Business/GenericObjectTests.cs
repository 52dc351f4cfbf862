/*
 * Checks that project objects of one generic class load as a set filtered by class, take edits
 * between BeginEdit and ApplyEdit, save in one call and read back the same values. The helpers
 * build a saved class from property types, a project through direct SQL, and unsaved project
 * objects that the test saves itself. A folder object serves as the parent of the class's objects,
 * and an object of another class checks that loading filters by class id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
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

        /// <summary>
        /// The unique number keeps projects apart, because every test in the collection shares one
        /// database.
        /// </summary>
        Guid NewProject() => m_db.InsertProject(TestDatabase.Unique("P"), "Test project");

        static async Task<GenericClass> NewClassAsync(params PropertyTypeInfo[] propertyTypes)
        {
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Class");
            foreach (PropertyTypeInfo propertyType in propertyTypes)
                genericClass.Properties.AddNew(propertyType);
            // The instance that SaveAsync returns is what callers use from here on, not the one
            // that was edited.
            return await genericClass.SaveAsync();
        }

        static ProjectGenericObject NewObject(Guid projectId, GenericClass genericClass, string name, Guid parentId = default)
        {
            IGenericObject genericObject = GenericObjectBase.NewGenericObject(GenericObjectType.Project, projectId, genericClass, parentId);
            genericObject.GenericObject.Name = name;
            // The cast fails if a Project object type does not produce a ProjectGenericObject.
            return (ProjectGenericObject)genericObject;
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
            // Only the three objects of this class come back: the folder and "Other" are left out,
            // and the names are sorted ("Three" comes before "Two").
            Assert.Equal(new[] { "One", "Three", "Two" }, objects.Select(o => o.Name));
            objects.BeginEdit();
            objects[0].TextProperty00 = "beta";
            objects[1].TextProperty00 = "alpha";
            // This sets "Two" to "beta" by copying the first property of "One" into the matching
            // class property, not by assigning TextProperty00.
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
            // A checkbox that was never set reads back as null, not as false.
            Assert.Equal(new bool?[] { null, null, true }, reloaded.Select(o => o.CheckProperty00));
            Assert.Equal("Two renamed", reloaded[2].Name);
            // "beta" is stored twice but appears once, and the values come back sorted.
            Assert.Equal(new[] { "alpha", "beta" }, GenericObjectProperty.GetStringValues(reloaded[0].GenericObject.Properties[0].GenericClassPropertyId));
        }
    }
}
