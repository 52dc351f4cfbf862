/*
 * Stores and loads user-defined classes, each a unique name plus the properties held in
 * GenericClassProperties, and deletes them. The factory methods build new or copied classes or
 * fetch a saved one with its properties on the same connection. A save writes the class row and
 * then its properties inside one transaction. Database errors for duplicate names or classes still
 * in use are turned into InvalidOperationException with a readable message. The folder class is
 * protected both here and by the is_builtin test in the delete statement.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A user-defined class: a unique name and an ordered list of typed properties, saved together in
    /// one transaction. The built-in folder class (FOLDER_ID) keeps its name and can not be deleted.
    /// </summary>
    public class GenericClass : BusinessBase<GenericClass>
    {
        /// <summary>
        /// Fixed id of the built-in folder class. IsNameReadOnly, DeleteGenericClassAsync,
        /// GenericClassList.GetList and GenericObject.IsFolder all compare against it.
        /// </summary>
        public static readonly Guid FOLDER_ID = new Guid("f0a1de20-0000-4000-8000-000000000001");
        /// <summary>
        /// The only name the rename rule accepts for the folder class.
        /// </summary>
        const string FolderName = "Folder";

        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<GenericClassProperties> PropertiesProperty = RegisterProperty<GenericClassProperties>(nameof(Properties));

        GenericClass() { }

        public Guid Id => GetProperty(IdProperty);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public bool IsNameReadOnly => Id == FOLDER_ID;

        public GenericClassProperties Properties => GetProperty(PropertiesProperty);

        public override string ToString() => Name;

        protected override void AddBusinessRules()
        {
            BusinessRules.AddRequired(NameProperty);
            BusinessRules.AddMaxLength(NameProperty, 50);
            // Fails only for the folder class: renaming it to "Folders" gives the error, while any
            // other class passes whatever its name.
            BusinessRules.AddRule(NameProperty, () => IsNameReadOnly && Name != FolderName ? "The folder class can not be renamed." : null);
        }

        #region Factory
        /// <summary>
        /// Has a fresh id and an empty property list, but no name until one is set.
        /// </summary>
        public static GenericClass NewGenericClass()
        {
            GenericClass genericClass = new GenericClass();
            genericClass.LoadProperty(IdProperty, Guid.NewGuid());
            genericClass.LoadProperty(PropertiesProperty, GenericClassProperties.NewList());
            return genericClass;
        }

        /// <summary>A new class with the name and a copy of every property (new ids) of another.</summary>
        public static GenericClass NewGenericClass(GenericClass copyFrom)
        {
            // Starts from a fresh class, so the copy never shares an id with its source.
            GenericClass genericClass = NewGenericClass();
            string name = string.Format(StringsScb.CopyOf0, copyFrom.Name);
            // Truncation keeps the copy within the 50-character rule: a 60-character formatted
            // name keeps only its first 50 characters.
            genericClass.LoadProperty(NameProperty, name.Length > 50 ? name.Substring(0, 50) : name);
            // Copies are added in SortOrder order and keep their SortOrder values, so the copy
            // lists its properties as the source does.
            foreach (GenericClassProperty property in copyFrom.Properties.OrderBy(p => p.SortOrder))
                genericClass.Properties.Add(property.CopyAsNew());
            return genericClass;
        }

        /// <summary>
        /// Throws when no row matches. MarkOld at the end makes a later save run DataPortal_Update,
        /// not an insert.
        /// </summary>
        public static GenericClass GetGenericClass(Guid id)
        {
            GenericClass genericClass = new GenericClass();
            using (NpgsqlConnection cn = Db.Open())
            {
                using (var dr = new SafeDataReader(Db.Command(cn, "select id, name from generic_class where id = @id", "@id", id).ExecuteReader()))
                {
                    if (!dr.Read())
                        throw new InvalidOperationException(string.Format("The generic class {0} does not exist.", id));
                    genericClass.LoadProperty(IdProperty, dr.GetGuid("id"));
                    genericClass.LoadProperty(NameProperty, dr.GetString("name"));
                }
                // The properties are read on the same connection after the reader is disposed,
                // because the connection can serve only one open reader at a time.
                genericClass.LoadProperty(PropertiesProperty, GenericClassProperties.GetList(cn, id));
            }
            genericClass.MarkOld();
            return genericClass;
        }

        /// <summary>
        /// Runs the blocking fetch on the thread pool so the caller can await it.
        /// </summary>
        public static Task<GenericClass> GetGenericClassAsync(Guid id) => Task.Run(() => GetGenericClass(id));

        public static Task DeleteGenericClassAsync(Guid id)
        {
            return Task.Run(() =>
            {
                // The id check refuses the folder class before any connection is opened. The "not
                // is_builtin" condition also leaves every other built-in row alone. An unknown or
                // built-in id deletes nothing and raises no error.
                if (id == FOLDER_ID)
                    throw new InvalidOperationException("The folder class can not be deleted.");
                using (NpgsqlConnection cn = Db.Open())
                {
                    try
                    {
                        Db.Command(cn, "delete from generic_class where id = @id and not is_builtin", "@id", id).ExecuteNonQuery();
                    }
                    catch (PostgresException ex) when (ex.SqlState == PostgresErrorCodes.ForeignKeyViolation)
                    {
                        // A foreign key violation means other rows still refer to this class, so
                        // it is reported as in use.
                        throw new InvalidOperationException("The generic class is in use and can not be deleted.", ex);
                    }
                }
            });
        }
        #endregion

        #region Data access
        protected override void DataPortal_Insert() => Write("insert into generic_class (id, name) values (@id, @name)");

        protected override void DataPortal_Update() => Write("update generic_class set name = @name where id = @id");

        /// <summary>
        /// Writes the class row and then its properties inside one transaction. Any exception
        /// before Commit leaves the transaction uncommitted, so disposing it rolls back both parts.
        /// </summary>
        void Write(string sql)
        {
            using (NpgsqlConnection cn = Db.Open())
            using (NpgsqlTransaction tx = cn.BeginTransaction())
            {
                try
                {
                    // The row is written only when the class's own fields changed. A save that
                    // changed only properties skips it and goes straight to the property update.
                    if (IsSelfDirty)
                        Db.Command(cn, sql, "@id", Id, "@name", Name).ExecuteNonQuery();
                }
                catch (PostgresException ex) when (ex.SqlState == PostgresErrorCodes.UniqueViolation)
                {
                    // A unique violation is taken to mean the name is already used by another
                    // class.
                    throw new InvalidOperationException(string.Format("A generic class named '{0}' exists already.", Name), ex);
                }
                // Runs on the same connection, so it is inside the transaction and shares its
                // rollback.
                Properties.Update(cn, Id);
                tx.Commit();
            }
        }
        #endregion
    }
}
