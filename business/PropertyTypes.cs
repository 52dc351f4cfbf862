/*
 * Edits property types. Each PropertyType holds its values under validation rules, and
 * PropertyTypes loads them all, collects edits and removals, and saves them in one transaction.
 * The save deletes removed types first, then writes every dirty one, inserting new types and
 * updating loaded ones. A duplicate name or a type still in use comes back as an
 * InvalidOperationException with a readable message. In memory, Guid.Empty means no categorical
 * type or unit, and it is stored as NULL.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Dravidor.Business;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A property type: a unique name, a data type, the categorical data type that a categorical one
    /// needs, and an optional unit.
    /// </summary>
    public class PropertyType : BusinessBase<PropertyType>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<DataTypeEnum> DataTypeProperty = RegisterProperty<DataTypeEnum>(nameof(DataType), "Data type");
        public static readonly PropertyInfo<Guid> CategoricalDataTypeIdProperty = RegisterProperty<Guid>(nameof(CategoricalDataTypeId), "Categorical data type");
        public static readonly PropertyInfo<Guid> UnitTypeIdProperty = RegisterProperty<Guid>(nameof(UnitTypeId), "Unit type");

        PropertyType() { }

        public Guid Id => GetProperty(IdProperty);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>Changing it away from categorical clears CategoricalDataTypeId.</summary>
        public DataTypeEnum DataType
        {
            get { return GetProperty(DataTypeProperty); }
            set
            {
                // Stored first so IsDataTypeCategorical already sees the new type.
                SetProperty(DataTypeProperty, value);
                // Switching from categorical to integer, for example, clears the categorical id,
                // so no stale reference is saved. Switching to categorical leaves the id empty
                // until one is chosen, and the rule below reports it until then.
                if (!IsDataTypeCategorical)
                    SetProperty(CategoricalDataTypeIdProperty, Guid.Empty);
                // The derived flag has no setter of its own, so bindings are told here that it may
                // have changed.
                OnPropertyChanged(nameof(IsDataTypeCategorical));
            }
        }

        public Guid CategoricalDataTypeId
        {
            get { return GetProperty(CategoricalDataTypeIdProperty); }
            set { SetProperty(CategoricalDataTypeIdProperty, value); }
        }

        public Guid UnitTypeId
        {
            get { return GetProperty(UnitTypeIdProperty); }
            set { SetProperty(UnitTypeIdProperty, value); }
        }

        public bool IsDataTypeCategorical => DataType == DataTypeEnum.CategoricalDataType;

        public override string ToString() => Name;

        protected override void AddBusinessRules()
        {
            BusinessRules.AddRequired(NameProperty);
            // The name must be given and be at most 50 characters. The data type must not be
            // DataTypeEnum.False, and a categorical type must name its categorical data type.
            BusinessRules.AddMaxLength(NameProperty, 50);
            BusinessRules.AddRule(DataTypeProperty, () => DataType == DataTypeEnum.False ? "Data type is required." : null);
            BusinessRules.AddRule(CategoricalDataTypeIdProperty, () => IsDataTypeCategorical && CategoricalDataTypeId == Guid.Empty
                ? "A categorical data type is required." : null);
        }

        #region Factory and data access
        internal static PropertyType NewPropertyType()
        {
            PropertyType propertyType = new PropertyType();
            // The id is made here, so the insert supplies it. A new type starts as short text with
            // an empty name, which fails the required-name rule until a name is set.
            propertyType.LoadProperty(IdProperty, Guid.NewGuid());
            propertyType.LoadProperty(DataTypeProperty, DataTypeEnum.TextualShort);
            return propertyType;
        }

        internal static PropertyType GetPropertyType(SafeDataReader dr)
        {
            PropertyType propertyType = new PropertyType();
            propertyType.LoadProperty(IdProperty, dr.GetGuid("id"));
            propertyType.LoadProperty(NameProperty, dr.GetString("name"));
            propertyType.LoadProperty(DataTypeProperty, (DataTypeEnum)dr.GetInt32("data_type"));
            propertyType.LoadProperty(CategoricalDataTypeIdProperty, dr.GetGuid("categorical_data_type_id"));
            propertyType.LoadProperty(UnitTypeIdProperty, dr.GetGuid("unit_type_id"));
            // Marks the loaded object as existing and unchanged, so Write updates it instead of
            // inserting it.
            propertyType.MarkOld();
            return propertyType;
        }

        internal void Write(NpgsqlConnection cn)
        {
            string sql = IsNew
                ? "insert into property_type (id, name, data_type, categorical_data_type_id, unit_type_id) values (@id, @name, @dataType, @categoricalId, @unitId)"
                : "update property_type set name = @name, data_type = @dataType, categorical_data_type_id = @categoricalId, unit_type_id = @unitId where id = @id";
            try
            {
                // Guid.Empty is written as NULL, so an unset categorical type or unit stores no
                // reference.
                Db.Command(cn, sql, "@id", Id, "@name", Name, "@dataType", (int)DataType,
                    "@categoricalId", CategoricalDataTypeId == Guid.Empty ? (object)null : CategoricalDataTypeId,
                    "@unitId", UnitTypeId == Guid.Empty ? (object)null : UnitTypeId).ExecuteNonQuery();
            }
            catch (PostgresException ex) when (ex.SqlState == PostgresErrorCodes.UniqueViolation)
            {
                // A unique violation means another property type already has this name; it is
                // reported as an error that names the type.
                throw new InvalidOperationException(string.Format("A property type named '{0}' exists already.", Name), ex);
            }
        }

        internal void DeleteSelf(NpgsqlConnection cn)
        {
            try
            {
                Db.Command(cn, "delete from property_type where id = @id", "@id", Id).ExecuteNonQuery();
            }
            catch (PostgresException ex) when (ex.SqlState == PostgresErrorCodes.ForeignKeyViolation)
            {
                // The database refuses to delete a type that is still referenced, and the error
                // names the type.
                throw new InvalidOperationException(string.Format("The property type '{0}' is in use and can not be deleted.", Name), ex);
            }
        }
        #endregion
    }

    /// <summary>All property types, edited and saved as one collection (sorted by name when loaded).</summary>
    public class PropertyTypes : BusinessBindingListBase<PropertyTypes, PropertyType>
    {
        PropertyTypes() { }

        /// <summary>
        /// Rows added through the list start as NewPropertyType makes them.
        /// </summary>
        protected override PropertyType NewChild() => PropertyType.NewPropertyType();

        public static Task<PropertyTypes> GetPropertyTypesAsync()
        {
            return Task.Run(() =>
            {
                PropertyTypes list = new PropertyTypes();
                using (NpgsqlConnection cn = Db.Open())
                using (var dr = new SafeDataReader(Db.Command(cn, "select * from property_type order by lower(name)").ExecuteReader()))
                    while (dr.Read())
                        list.Add(PropertyType.GetPropertyType(dr));
                return list;
            });
        }

        protected override void DataPortal_Update()
        {
            using (NpgsqlConnection cn = Db.Open())
            using (NpgsqlTransaction tx = cn.BeginTransaction())
            {
                // Deletes go first, so a removed type and a new one added under the same name do
                // not collide on the unique name.
                foreach (PropertyType propertyType in DeletedList)
                    propertyType.DeleteSelf(cn);
                // Only changed types are written; unchanged loaded ones send no statement.
                foreach (PropertyType propertyType in this.Where(p => p.IsDirty))
                    propertyType.Write(cn);
                // An exception from any step skips the commit, and disposing the transaction rolls
                // back all of them, so the collection is saved whole or not at all.
                tx.Commit();
            }
        }
    }
}
