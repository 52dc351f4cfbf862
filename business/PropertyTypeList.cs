/*
 * Gives a read-only list of every property type for selection. Each item shows its data type as
 * text and its unit by name. GetList runs one query that left-joins the categorical data type and
 * unit tables, and GetPropertyTypeInfo turns each row into an item. That reader must therefore
 * carry the joined name columns the query adds.
 */
using System;
using Csla;
using Csla.Data;
using Dravidor.Business;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>A property type with the names of its data type (or categorical type) and unit, for selection.</summary>
    public class PropertyTypeInfo : ReadOnlyBase<PropertyTypeInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<DataTypeEnum> DataTypeProperty = RegisterProperty<DataTypeEnum>(nameof(DataType));
        public static readonly PropertyInfo<Guid> CategoricalDataTypeIdProperty = RegisterProperty<Guid>(nameof(CategoricalDataTypeId));
        /// <summary>
        /// The second argument is the friendly name "Data type", used where this property is shown
        /// by name.
        /// </summary>
        public static readonly PropertyInfo<string> DataTypeOrCategoricalDataTypeNameProperty = RegisterProperty<string>(nameof(DataTypeOrCategoricalDataTypeName), "Data type");
        public static readonly PropertyInfo<Guid> UnitTypeIdProperty = RegisterProperty<Guid>(nameof(UnitTypeId));
        public static readonly PropertyInfo<string> UnitTypeNameProperty = RegisterProperty<string>(nameof(UnitTypeName), "Unit type");

        PropertyTypeInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);
        public DataTypeEnum DataType => GetProperty(DataTypeProperty);
        public Guid CategoricalDataTypeId => GetProperty(CategoricalDataTypeIdProperty);
        public string DataTypeOrCategoricalDataTypeName => GetProperty(DataTypeOrCategoricalDataTypeNameProperty);
        public Guid UnitTypeId => GetProperty(UnitTypeIdProperty);
        public string UnitTypeName => GetProperty(UnitTypeNameProperty);

        public override string ToString() => Name;

        /// <summary>The categorical type's name for a categorical data type, else the data type's display text.</summary>
        internal static string GetDataTypeDisplay(DataTypeEnum dataType, string categoricalDataTypeName)
        {
            // The categorical name is used only for a categorical data type. Any other type shows
            // its own display text and ignores the name, so a decimal type shows the decimal
            // display text even when a categorical name is passed.
            return dataType == DataTypeEnum.CategoricalDataType ? categoricalDataTypeName : dataType.GetDisplay();
        }

        internal static PropertyTypeInfo GetPropertyTypeInfo(SafeDataReader dr)
        {
            PropertyTypeInfo info = new PropertyTypeInfo();
            info.LoadProperty(IdProperty, dr.GetGuid("id"));
            info.LoadProperty(NameProperty, dr.GetString("name"));
            info.LoadProperty(DataTypeProperty, (DataTypeEnum)dr.GetInt32("data_type"));
            // Because of the left joins, a type with no categorical data type or unit reads back
            // as Guid.Empty and an empty name through SafeDataReader.
            info.LoadProperty(CategoricalDataTypeIdProperty, dr.GetGuid("categorical_data_type_id"));
            // Reads DataType back from the item, so this line must stay after the data type is
            // loaded.
            info.LoadProperty(DataTypeOrCategoricalDataTypeNameProperty, GetDataTypeDisplay(info.DataType, dr.GetString("categorical_data_type_name")));
            info.LoadProperty(UnitTypeIdProperty, dr.GetGuid("unit_type_id"));
            info.LoadProperty(UnitTypeNameProperty, dr.GetString("unit_type_name"));
            return info;
        }
    }

    /// <summary>All property types sorted by name.</summary>
    public class PropertyTypeList : ReadOnlyListBase<PropertyTypeList, PropertyTypeInfo>
    {
        PropertyTypeList() { }

        public static PropertyTypeList GetList()
        {
            PropertyTypeList list = new PropertyTypeList();
            // Adding is allowed only during loading; the returned list is read-only.
            list.IsReadOnly = false;
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn, "select t.*, c.name as categorical_data_type_name, u.name as unit_type_name " +
                "from property_type t left join categorical_data_type c on c.id = t.categorical_data_type_id " +
                "left join unit_type u on u.id = t.unit_type_id order by lower(t.name)").ExecuteReader()))
                while (dr.Read())
                    list.Add(PropertyTypeInfo.GetPropertyTypeInfo(dr));
            list.IsReadOnly = true;
            return list;
        }
    }
}
