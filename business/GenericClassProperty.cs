/*
 * Describes one property of a generic class: a link to a property type, whose name, data type,
 * categorical type and unit are copied in when it is made or loaded. It also holds its position
 * and min/max limits for strings, integers and decimals. Limit setters pass through SetLimit,
 * which raises change notices for the computed Minimum and Maximum texts. Rules keep lengths
 * non-negative and maximums at or above minimums. On write, only the limits of the matching data
 * type are stored. The object is created from a property type, copied with a new id, or read from
 * a joined reader row. It is then inserted, updated or deleted on a connection supplied by the
 * caller.
 */
using System;
using Csla;
using Csla.Data;
using Dravidor.Business;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// One property of a generic class: its property type (with the type's data type, categorical type
    /// and unit, read-only here), its place in the class, the limits that fit its data type, and
    /// whether it is deprecated. MaxStringLength 0 means unlimited.
    /// </summary>
    public class GenericClassProperty : BusinessBase<GenericClassProperty>, ISortOrder
    {
        #region Properties
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<Guid> PropertyTypeIdProperty = RegisterProperty<Guid>(nameof(PropertyTypeId));
        public static readonly PropertyInfo<string> PropertyTypeNameProperty = RegisterProperty<string>(nameof(PropertyTypeName));
        public static readonly PropertyInfo<DataTypeEnum> DataTypeProperty = RegisterProperty<DataTypeEnum>(nameof(DataType));
        public static readonly PropertyInfo<Guid> CategoricalDataTypeIdProperty = RegisterProperty<Guid>(nameof(CategoricalDataTypeId));
        public static readonly PropertyInfo<string> DataTypeOrCategoricalDataTypeNameProperty = RegisterProperty<string>(nameof(DataTypeOrCategoricalDataTypeName));
        public static readonly PropertyInfo<string> UnitTypeNameProperty = RegisterProperty<string>(nameof(UnitTypeName));
        public static readonly PropertyInfo<int> SortOrderProperty = RegisterProperty<int>(nameof(SortOrder));
        public static readonly PropertyInfo<int> MinStringLengthProperty = RegisterProperty<int>(nameof(MinStringLength), "Minimum length");
        public static readonly PropertyInfo<int> MaxStringLengthProperty = RegisterProperty<int>(nameof(MaxStringLength), "Maximum length");
        public static readonly PropertyInfo<long?> MinIntegerValueProperty = RegisterProperty<long?>(nameof(MinIntegerValue), "Minimum");
        public static readonly PropertyInfo<long?> MaxIntegerValueProperty = RegisterProperty<long?>(nameof(MaxIntegerValue), "Maximum");
        public static readonly PropertyInfo<decimal?> MinDecimalValueProperty = RegisterProperty<decimal?>(nameof(MinDecimalValue), "Minimum");
        public static readonly PropertyInfo<decimal?> MaxDecimalValueProperty = RegisterProperty<decimal?>(nameof(MaxDecimalValue), "Maximum");
        public static readonly PropertyInfo<bool> IsDeprecatedProperty = RegisterProperty<bool>(nameof(IsDeprecated));

        GenericClassProperty() { }

        public Guid Id => GetProperty(IdProperty);
        public Guid PropertyTypeId => GetProperty(PropertyTypeIdProperty);
        public string PropertyTypeName => GetProperty(PropertyTypeNameProperty);
        public DataTypeEnum DataType => GetProperty(DataTypeProperty);
        public Guid CategoricalDataTypeId => GetProperty(CategoricalDataTypeIdProperty);
        public string DataTypeOrCategoricalDataTypeName => GetProperty(DataTypeOrCategoricalDataTypeNameProperty);
        public string UnitTypeName => GetProperty(UnitTypeNameProperty);

        public int SortOrder
        {
            get { return GetProperty(SortOrderProperty); }
            // The setter is internal, so only code in this assembly can change the position.
            internal set { SetProperty(SortOrderProperty, value); }
        }

        public bool IsDeprecated
        {
            get { return GetProperty(IsDeprecatedProperty); }
            set { SetProperty(IsDeprecatedProperty, value); }
        }

        /// <summary>
        /// Strings are recognised by the DataTypeEnum IsString method, which may cover more than
        /// one enum value. Integer and decimal compare against exactly one value each.
        /// </summary>
        public bool IsDataTypeString => DataType.IsString();
        public bool IsDataTypeInteger => DataType == DataTypeEnum.Integer;
        public bool IsDataTypeDecimal => DataType == DataTypeEnum.Decimal;

        /// <summary>
        /// Setter goes through SetLimit.
        /// </summary>
        public int MinStringLength
        {
            get { return GetProperty(MinStringLengthProperty); }
            set { SetLimit(MinStringLengthProperty, value); }
        }

        public int MaxStringLength
        {
            get { return GetProperty(MaxStringLengthProperty); }
            set { SetLimit(MaxStringLengthProperty, value); }
        }

        public long? MinIntegerValue
        {
            get { return GetProperty(MinIntegerValueProperty); }
            set { SetLimit(MinIntegerValueProperty, value); }
        }

        public long? MaxIntegerValue
        {
            get { return GetProperty(MaxIntegerValueProperty); }
            set { SetLimit(MaxIntegerValueProperty, value); }
        }

        public decimal? MinDecimalValue
        {
            get { return GetProperty(MinDecimalValueProperty); }
            set { SetLimit(MinDecimalValueProperty, value); }
        }

        public decimal? MaxDecimalValue
        {
            get { return GetProperty(MaxDecimalValueProperty); }
            set { SetLimit(MaxDecimalValueProperty, value); }
        }

        /// <summary>The lower limit that fits the data type, as text; blank when there is none.</summary>
        public string Minimum => IsDataTypeString ? (MinStringLength > 0 ? MinStringLength.ToString() : "")
            : IsDataTypeInteger ? MinIntegerValue?.ToString() ?? "" : IsDataTypeDecimal ? MinDecimalValue?.ToString() ?? "" : "";

        /// <summary>
        /// Mirrors Minimum. A string length of 0 shows as blank (unlimited). An integer or decimal
        /// limit shows its value in the current culture, or blank when null. Any other data type
        /// always shows blank: a Decimal maximum of 2.5 gives "2.5", and a string maximum of 0
        /// gives "".
        /// </summary>
        public string Maximum => IsDataTypeString ? (MaxStringLength > 0 ? MaxStringLength.ToString() : "")
            : IsDataTypeInteger ? MaxIntegerValue?.ToString() ?? "" : IsDataTypeDecimal ? MaxDecimalValue?.ToString() ?? "" : "";

        /// <summary>
        /// Minimum and Maximum are computed from these fields and have no change notices of their
        /// own, so both are raised here after every real change to a limit.
        /// </summary>
        void SetLimit<P>(PropertyInfo<P> property, P value)
        {
            // Unchanged values raise nothing: bound text boxes write their text back on every change.
            if (Equals(GetProperty(property), value))
                return;
            // SetProperty marks the object dirty and runs that property's rules.
            SetProperty(property, value);
            OnPropertyChanged(nameof(Minimum));
            OnPropertyChanged(nameof(Maximum));
        }

        public override string ToString() => PropertyTypeName;
        #endregion

        protected override void AddBusinessRules()
        {
            // Each rule runs when its own property is set.
            BusinessRules.AddRule(MinStringLengthProperty, () => MinStringLength < 0 ? "The minimum length can not be negative." : null);
            // The order check applies only when the maximum is above 0, because 0 means unlimited.
            // Min 5 with max 0 passes, and min 5 with max 3 fails.
            BusinessRules.AddRule(MaxStringLengthProperty, () => MaxStringLength < 0 ? "The maximum length can not be negative."
                : MaxStringLength > 0 && MinStringLength > MaxStringLength ? "The maximum length is below the minimum length." : null);
            // With a null limit the lifted comparison is false, so min 10 and max null passes. Min
            // 10 and max 3 fails.
            BusinessRules.AddRule(MaxIntegerValueProperty, () => MinIntegerValue > MaxIntegerValue ? "The maximum is below the minimum." : null);
            BusinessRules.AddRule(MaxDecimalValueProperty, () => MinDecimalValue > MaxDecimalValue ? "The maximum is below the minimum." : null);
        }

        #region Factory
        /// <summary>
        /// Type details are copied from the property type. The limits keep their defaults: lengths
        /// 0, numbers null, not deprecated. The new object is inserted when the class is saved.
        /// </summary>
        internal static GenericClassProperty NewGenericClassProperty(PropertyTypeInfo propertyType, int sortOrder)
        {
            GenericClassProperty property = new GenericClassProperty();
            property.LoadProperty(IdProperty, Guid.NewGuid());
            property.LoadProperty(PropertyTypeIdProperty, propertyType.Id);
            property.LoadProperty(PropertyTypeNameProperty, propertyType.Name);
            property.LoadProperty(DataTypeProperty, propertyType.DataType);
            property.LoadProperty(CategoricalDataTypeIdProperty, propertyType.CategoricalDataTypeId);
            property.LoadProperty(DataTypeOrCategoricalDataTypeNameProperty, propertyType.DataTypeOrCategoricalDataTypeName);
            property.LoadProperty(UnitTypeNameProperty, propertyType.UnitTypeName);
            property.LoadProperty(SortOrderProperty, sortOrder);
            return property;
        }

        /// <summary>A new, unsaved property with a new id and this one's values.</summary>
        internal GenericClassProperty CopyAsNew()
        {
            // Limits go through LoadLimits, so copying runs no rules and raises no change notices.
            GenericClassProperty copy = new GenericClassProperty();
            copy.LoadProperty(IdProperty, Guid.NewGuid());
            copy.LoadProperty(PropertyTypeIdProperty, PropertyTypeId);
            copy.LoadProperty(PropertyTypeNameProperty, PropertyTypeName);
            copy.LoadProperty(DataTypeProperty, DataType);
            copy.LoadProperty(CategoricalDataTypeIdProperty, CategoricalDataTypeId);
            copy.LoadProperty(DataTypeOrCategoricalDataTypeNameProperty, DataTypeOrCategoricalDataTypeName);
            copy.LoadProperty(UnitTypeNameProperty, UnitTypeName);
            copy.LoadProperty(SortOrderProperty, SortOrder);
            copy.LoadLimits(MinStringLength, MaxStringLength, MinIntegerValue, MaxIntegerValue, MinDecimalValue, MaxDecimalValue, IsDeprecated);
            return copy;
        }

        internal static GenericClassProperty GetGenericClassProperty(SafeDataReader dr)
        {
            GenericClassProperty property = new GenericClassProperty();
            property.LoadProperty(IdProperty, dr.GetGuid("id"));
            property.LoadProperty(PropertyTypeIdProperty, dr.GetGuid("property_type_id"));
            property.LoadProperty(PropertyTypeNameProperty, dr.GetString("property_type_name"));
            // The stored integer is cast straight to DataTypeEnum.
            property.LoadProperty(DataTypeProperty, (DataTypeEnum)dr.GetInt32("data_type"));
            property.LoadProperty(CategoricalDataTypeIdProperty, dr.GetGuid("categorical_data_type_id"));
            // The display text is built from the data type and the categorical type name.
            property.LoadProperty(DataTypeOrCategoricalDataTypeNameProperty,
                PropertyTypeInfo.GetDataTypeDisplay(property.DataType, dr.GetString("categorical_data_type_name")));
            property.LoadProperty(UnitTypeNameProperty, dr.GetString("unit_type_name"));
            property.LoadProperty(SortOrderProperty, dr.GetInt32("sort_order"));
            // SafeDataReader turns a NULL length into 0, which means unlimited. The nullable
            // getters keep NULL numeric limits as null.
            property.LoadLimits(dr.GetInt32("min_string_length"), dr.GetInt32("max_string_length"),
                dr.GetNullableInt64("min_integer_value"), dr.GetNullableInt64("max_integer_value"),
                dr.GetNullableDecimal("min_decimal_value"), dr.GetNullableDecimal("max_decimal_value"), dr.GetBoolean("is_deprecated"));
            // MarkOld makes a later save update this row rather than insert it.
            property.MarkOld();
            return property;
        }

        /// <summary>
        /// Shared by CopyAsNew and GetGenericClassProperty. It uses LoadProperty, so nothing is
        /// marked dirty and no notices are raised.
        /// </summary>
        void LoadLimits(int minLength, int maxLength, long? minInteger, long? maxInteger, decimal? minDecimal, decimal? maxDecimal, bool isDeprecated)
        {
            LoadProperty(MinStringLengthProperty, minLength);
            LoadProperty(MaxStringLengthProperty, maxLength);
            LoadProperty(MinIntegerValueProperty, minInteger);
            LoadProperty(MaxIntegerValueProperty, maxInteger);
            LoadProperty(MinDecimalValueProperty, minDecimal);
            LoadProperty(MaxDecimalValueProperty, maxDecimal);
            LoadProperty(IsDeprecatedProperty, isDeprecated);
        }
        #endregion

        #region Data access
        /// <summary>
        /// Only an insert uses the class id.
        /// </summary>
        internal void Insert(NpgsqlConnection cn, Guid genericClassId)
        {
            Write(cn, genericClassId, "insert into generic_class_property (id, generic_class_id, property_type_id, sort_order, " +
                "min_string_length, max_string_length, min_integer_value, max_integer_value, min_decimal_value, max_decimal_value, is_deprecated) " +
                "values (@id, @classId, @propertyTypeId, @sortOrder, @minLength, @maxLength, @minInteger, @maxInteger, @minDecimal, @maxDecimal, @isDeprecated)");
        }

        internal void Update(NpgsqlConnection cn)
        {
            // Guid.Empty stands for the class id because the update statement names no @classId.
            Write(cn, Guid.Empty, "update generic_class_property set sort_order = @sortOrder, min_string_length = @minLength, " +
                "max_string_length = @maxLength, min_integer_value = @minInteger, max_integer_value = @maxInteger, " +
                "min_decimal_value = @minDecimal, max_decimal_value = @maxDecimal, is_deprecated = @isDeprecated where id = @id");
        }

        void Write(NpgsqlConnection cn, Guid genericClassId, string sql)
        {
            // Limits that do not fit the data type are not kept.
            Db.Command(cn, sql, "@id", Id, "@classId", genericClassId, "@propertyTypeId", PropertyTypeId, "@sortOrder", SortOrder,
                "@minLength", IsDataTypeString ? MinStringLength : 0, "@maxLength", IsDataTypeString ? MaxStringLength : 0,
                "@minInteger", IsDataTypeInteger ? MinIntegerValue : null, "@maxInteger", IsDataTypeInteger ? MaxIntegerValue : null,
                "@minDecimal", IsDataTypeDecimal ? MinDecimalValue : null, "@maxDecimal", IsDataTypeDecimal ? MaxDecimalValue : null,
                "@isDeprecated", IsDeprecated).ExecuteNonQuery();
        }

        internal void DeleteSelf(NpgsqlConnection cn)
        {
            // Removes only this property's row.
            Db.Command(cn, "delete from generic_class_property where id = @id", "@id", Id).ExecuteNonQuery();
        }
        #endregion
    }
}
