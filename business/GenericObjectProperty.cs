/*
 * Holds one class property's value in a generic object: metadata read once per class as templates,
 * and one slot per kind of data, of which the data type decides which is used. Templates are
 * fetched in class sort order, deep-cloned for each object, marked old and then filled from
 * generic_object_value rows, so a property without a stored row keeps its template defaults. Rules
 * check string length and numeric ranges against the class property's limits and skip deprecated
 * properties. Writing is an upsert keyed by object and class property; the list writes only new or
 * changed values unless all are requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Core;
using Csla.Data;
using Dravidor.Business;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// One class property's value in a generic object: the class property's metadata (from
    /// generic_class_property, property_type, unit_type and categorical_data_type) and the values,
    /// one per kind of data, checked against the class property's limits. Stored in generic_object_value.
    /// </summary>
    public class GenericObjectProperty : BusinessBase<GenericObjectProperty>
    {
        /// <summary>
        /// Six value slots, all saved on every write whatever the data type; the data type only
        /// decides which slot is shown and checked.
        /// </summary>
        public static readonly PropertyInfo<string> StringValueProperty = RegisterProperty<string>(nameof(StringValue));
        public static readonly PropertyInfo<long> IntegerValueProperty = RegisterProperty<long>(nameof(IntegerValue));
        public static readonly PropertyInfo<decimal?> DecimalValueProperty = RegisterProperty<decimal?>(nameof(DecimalValue));
        public static readonly PropertyInfo<bool?> BoolValueProperty = RegisterProperty<bool?>(nameof(BoolValue));
        public static readonly PropertyInfo<DateTime?> DateTimeValueProperty = RegisterProperty<DateTime?>(nameof(DateTimeValue));
        public static readonly PropertyInfo<Guid?> GuidValueProperty = RegisterProperty<Guid?>(nameof(GuidValue));

        #region Metadata
        /// <summary>
        /// Set only in FetchTemplates and never changed afterwards, since no setter exists.
        /// </summary>
        Guid m_genericClassPropertyId;
        Guid m_propertyTypeId;
        string m_propertyTypeName;
        DataTypeEnum m_dataType;
        string m_unitTypeName;
        Guid m_categoricalDataTypeId;
        bool m_isFlags;
        bool m_isDeprecated;
        /// <summary>
        /// 0 for either string limit means no limit; null numeric bounds mean that side is
        /// unbounded.
        /// </summary>
        int m_minStringLength;
        int m_maxStringLength;
        long? m_minIntegerValue;
        long? m_maxIntegerValue;
        decimal? m_minDecimalValue;
        decimal? m_maxDecimalValue;

        GenericObjectProperty() { }

        public Guid GenericClassPropertyId => m_genericClassPropertyId;
        public Guid PropertyTypeId => m_propertyTypeId;
        public string PropertyTypeName => m_propertyTypeName;
        public DataTypeEnum PropertyTypeDataType => m_dataType;
        public string UnitTypeName => m_unitTypeName;
        public Guid CategoricalDataTypeId => m_categoricalDataTypeId;
        public bool CategoricalDataTypeIsFlags => m_isFlags;
        public bool IsDeprecated => m_isDeprecated;
        /// <summary>0 = unlimited.</summary>
        public int MaxStringLength => m_maxStringLength;
        #endregion

        #region Values
        public string StringValue
        {
            get { return GetProperty(StringValueProperty); }
            set { SetProperty(StringValueProperty, value); }
        }

        public long IntegerValue
        {
            get { return GetProperty(IntegerValueProperty); }
            set { SetProperty(IntegerValueProperty, value); }
        }

        public decimal? DecimalValue
        {
            get { return GetProperty(DecimalValueProperty); }
            set { SetProperty(DecimalValueProperty, value); }
        }

        public bool? BoolValue
        {
            get { return GetProperty(BoolValueProperty); }
            set { SetProperty(BoolValueProperty, value); }
        }

        public DateTime? DateTimeValue
        {
            get { return GetProperty(DateTimeValueProperty); }
            set { SetProperty(DateTimeValueProperty, value); }
        }

        public Guid? GuidValue
        {
            get { return GetProperty(GuidValueProperty); }
            set { SetProperty(GuidValueProperty, value); }
        }

        /// <summary>
        /// Empty only when every slot holds its default: empty string, integer 0 and null
        /// everywhere else.
        /// </summary>
        bool IsEmpty => StringValue.Length == 0 && IntegerValue == 0 && DecimalValue == null && BoolValue == null
            && DateTimeValue == null && GuidValue == null;

        /// <summary>Copies every value of another property; with onlyIfEmpty, only when this one holds none.</summary>
        public void CopyFrom(GenericObjectProperty source, bool onlyIfEmpty)
        {
            // Copies all six slots whatever the data type. The setters run the rules and mark this
            // property dirty, so the copy is written on the next save.
            if (onlyIfEmpty && !IsEmpty)
                return;
            StringValue = source.StringValue;
            IntegerValue = source.IntegerValue;
            DecimalValue = source.DecimalValue;
            BoolValue = source.BoolValue;
            DateTimeValue = source.DateTimeValue;
            GuidValue = source.GuidValue;
        }

        /// <summary>The value as the user reads it (categorical codes as their names).</summary>
        internal string ValueText
        {
            get
            {
                // Each boolean flavour has its own labels, and an unset boolean reads as empty
                // text.
                switch (m_dataType)
                {
                    case DataTypeEnum.Boolean:
                        return BoolValue == null ? string.Empty : BoolValue.Value ? "On" : "Off";
                    case DataTypeEnum.CheckBox:
                        return BoolValue == null ? string.Empty : BoolValue.Value ? "Yes" : "No";
                    case DataTypeEnum.CheckBoxLiteral:
                        return BoolValue == null ? string.Empty : BoolValue.Value ? "True" : "False";
                    case DataTypeEnum.Integer:
                        return IntegerValue.ToString();
                    case DataTypeEnum.Decimal:
                        // G29 drops trailing zeros, so 1.50 reads as 1.5.
                        return DecimalValue?.ToString("G29") ?? string.Empty;
                    case DataTypeEnum.Date:
                        // Short date in the current culture.
                        return DateTimeValue?.ToShortDateString() ?? string.Empty;
                    case DataTypeEnum.GUID:
                        return GuidValue?.ToString() ?? string.Empty;
                    case DataTypeEnum.CategoricalDataType:
                        return CategoricalText();
                    default:
                        // String types and any type not listed show the raw string value.
                        return StringValue;
                }
            }
        }

        string CategoricalText()
        {
            // Without a categorical type the text is always empty.
            if (m_categoricalDataTypeId == Guid.Empty)
                return string.Empty;
            long value = IntegerValue;
            var values = CategoricalDataType.GetCachedCategoricalDataType(m_categoricalDataTypeId).Values;
            // Flags list every value that shares a bit with the stored code; otherwise the codes
            // must match exactly. Example: flag codes 1, 2 and 4 with stored 5 join the names of 1
            // and 4, separated by ", ".
            return string.Join(", ", values.Where(v => m_isFlags ? (v.Code & value) != 0 : v.Code == value).Select(v => v.Value));
        }

        /// <summary>True when a categorical code names one of the type's values.</summary>
        internal bool IsKnownCode(long code)
        {
            // A property without a categorical type knows no codes, so GetCode blanks it.
            return m_categoricalDataTypeId != Guid.Empty
                && CategoricalDataType.GetCachedCategoricalDataType(m_categoricalDataTypeId).Values.Any(v => v.Code == code);
        }
        #endregion

        #region Rules
        protected override void AddBusinessRules()
        {
            // Each rule is attached to one value property and reruns when that value changes; the
            // data type decides inside each rule whether it applies.
            BusinessRules.AddRule(StringValueProperty, CheckStringLength);
            BusinessRules.AddRule(IntegerValueProperty, () => m_dataType == DataTypeEnum.Integer ? CheckRange(IntegerValue, m_minIntegerValue, m_maxIntegerValue) : null);
            // A null decimal is never range-checked.
            BusinessRules.AddRule(DecimalValueProperty, () => m_dataType == DataTypeEnum.Decimal && DecimalValue != null ? CheckRange(DecimalValue.Value, m_minDecimalValue, m_maxDecimalValue) : null);
        }

        string CheckStringLength()
        {
            // Deprecated properties and non-string types skip length checks.
            if (m_isDeprecated || !m_dataType.IsString())
                return null;
            int length = StringValue.Length;
            // A maximum of 0 means no upper limit. Example: with a maximum of 10, a 12-character
            // value fails this check.
            if (m_maxStringLength > 0 && length > m_maxStringLength)
                return string.Format("{0} can not be longer than {1} characters.", m_propertyTypeName, m_maxStringLength);
            if (length < m_minStringLength)
                return string.Format("{0} needs at least {1} characters.", m_propertyTypeName, m_minStringLength);
            return null;
        }

        /// <summary>
        /// Null bounds leave that side open. Example: with min 1 and max 5, the value 3 passes and
        /// 0 fails with the less-than message.
        /// </summary>
        string CheckRange<T>(T value, T? min, T? max) where T : struct, IComparable<T>
        {
            if (m_isDeprecated)
                return null;
            if (min != null && value.CompareTo(min.Value) < 0)
                return string.Format("{0} can not be less than {1}.", m_propertyTypeName, min);
            if (max != null && value.CompareTo(max.Value) > 0)
                return string.Format("{0} can not be greater than {1}.", m_propertyTypeName, max);
            return null;
        }
        #endregion

        #region Data access
        /// <summary>Distinct non-empty text values stored for a class property, sorted: suggestions for a drop-down.</summary>
        public static string[] GetStringValues(Guid genericClassPropertyId)
        {
            // Reads values across all objects of the class property. Empty strings are excluded in
            // SQL, duplicates are removed and the order comes from the database.
            var values = new List<string>();
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn,
                "select distinct string_value from generic_object_value where generic_class_property_id = @id and string_value <> '' order by string_value",
                "@id", genericClassPropertyId).ExecuteReader()))
            {
                while (dr.Read())
                    values.Add(dr.GetString("string_value"));
            }
            return values.ToArray();
        }

        /// <summary>A class's properties in sort order, without values (new).</summary>
        internal static List<GenericObjectProperty> FetchTemplates(NpgsqlConnection cn, Guid genericClassId)
        {
            // The left joins let property types without a unit or categorical type through;
            // coalesce turns a missing unit into empty text and a missing flags setting into
            // false.
            const string sql = @"select cp.id, cp.property_type_id, pt.name as property_type_name, pt.data_type,
    coalesce(ut.name, '') as unit_type_name, pt.categorical_data_type_id, coalesce(cdt.is_flags, false) as is_flags,
    cp.is_deprecated, cp.min_string_length, cp.max_string_length, cp.min_integer_value, cp.max_integer_value,
    cp.min_decimal_value, cp.max_decimal_value
from generic_class_property cp
join property_type pt on pt.id = cp.property_type_id
left join unit_type ut on ut.id = pt.unit_type_id
left join categorical_data_type cdt on cdt.id = pt.categorical_data_type_id
where cp.generic_class_id = @classId
order by cp.sort_order";
            var templates = new List<GenericObjectProperty>();
            using (var dr = new SafeDataReader(Db.Command(cn, sql, "@classId", genericClassId).ExecuteReader()))
            {
                while (dr.Read())
                {
                    // The private fields can be set in the initializer because this code is inside
                    // the class. The value slots stay at their defaults, and the template counts
                    // as new.
                    templates.Add(new GenericObjectProperty
                    {
                        m_genericClassPropertyId = dr.GetGuid("id"),
                        m_propertyTypeId = dr.GetGuid("property_type_id"),
                        m_propertyTypeName = dr.GetString("property_type_name"),
                        m_dataType = (DataTypeEnum)dr.GetInt32("data_type"),
                        m_unitTypeName = dr.GetString("unit_type_name"),
                        m_categoricalDataTypeId = dr.GetGuid("categorical_data_type_id"),
                        m_isFlags = dr.GetBoolean("is_flags"),
                        m_isDeprecated = dr.GetBoolean("is_deprecated"),
                        m_minStringLength = dr.GetInt32("min_string_length"),
                        m_maxStringLength = dr.GetInt32("max_string_length"),
                        m_minIntegerValue = dr.GetNullableInt64("min_integer_value"),
                        m_maxIntegerValue = dr.GetNullableInt64("max_integer_value"),
                        m_minDecimalValue = dr.GetNullableDecimal("min_decimal_value"),
                        m_maxDecimalValue = dr.GetNullableDecimal("max_decimal_value"),
                    });
                }
            }
            return templates;
        }

        /// <summary>
        /// Each object gets its own deep clone of a template, so objects of the same class never
        /// share value state.
        /// </summary>
        internal GenericObjectProperty CopyTemplate() => (GenericObjectProperty)((IUndoableObject)this).CloneDeep();

        internal void LoadValues(SafeDataReader dr)
        {
            // LoadProperty fills values without rules or dirty marking, so fetched values start
            // clean; SafeDataReader turns database nulls into an empty string and 0 for the string
            // and integer slots.
            LoadProperty(StringValueProperty, dr.GetString("string_value"));
            LoadProperty(IntegerValueProperty, dr.GetInt64("integer_value"));
            LoadProperty(DecimalValueProperty, dr.GetNullableDecimal("decimal_value"));
            LoadProperty(BoolValueProperty, dr.GetNullableBoolean("bool_value"));
            LoadProperty(DateTimeValueProperty, dr.GetNullableDateTime("date_value"));
            LoadProperty(GuidValueProperty, dr.GetNullableGuid("guid_value"));
        }

        /// <summary>
        /// Lets the list mark clones as old before values load, so later edits alone make them
        /// dirty.
        /// </summary>
        internal void MarkFetched() => MarkOld();

        internal void Write(NpgsqlConnection cn, Guid genericObjectId)
        {
            // Upsert: inserts the six values for the object and class property pair, or replaces
            // them all if a row exists, so writing the same property twice is harmless.
            Db.Command(cn, @"insert into generic_object_value
    (generic_object_id, generic_class_property_id, string_value, integer_value, decimal_value, date_value, bool_value, guid_value)
values (@objectId, @propertyId, @string, @integer, @decimal, @date, @bool, @guid)
on conflict (generic_object_id, generic_class_property_id) do update set string_value = excluded.string_value,
    integer_value = excluded.integer_value, decimal_value = excluded.decimal_value, date_value = excluded.date_value,
    bool_value = excluded.bool_value, guid_value = excluded.guid_value",
                "@objectId", genericObjectId, "@propertyId", m_genericClassPropertyId, "@string", StringValue,
                "@integer", IntegerValue, "@decimal", DecimalValue, "@date", DateTimeValue, "@bool", BoolValue, "@guid", GuidValue).ExecuteNonQuery();
        }
        #endregion
    }

    /// <summary>A generic object's property values, in the class's property order.</summary>
    public class GenericObjectProperties : BusinessBindingListBase<GenericObjectProperties, GenericObjectProperty>
    {
        GenericObjectProperties()
        {
            // Marked as a child, so it is saved only through its parent object.
            MarkAsChild();
        }

        /// <summary>The value of a class property; null when the object's class has no such property.</summary>
        public GenericObjectProperty GetGenericObjectProperty(Guid genericClassPropertyId)
        {
            // A linear search that returns the first property with that class property id.
            return this.FirstOrDefault(p => p.GenericClassPropertyId == genericClassPropertyId);
        }

        internal static GenericObjectProperties NewList(IEnumerable<GenericObjectProperty> templates)
        {
            var list = new GenericObjectProperties();
            foreach (GenericObjectProperty template in templates)
                list.Add(template.CopyTemplate());
            return list;
        }

        /// <summary>The properties of several objects of one class with their stored values, by object id.</summary>
        internal static Dictionary<Guid, GenericObjectProperties> Fetch(NpgsqlConnection cn, Guid genericClassId, ICollection<Guid> genericObjectIds)
        {
            // Templates are read once per class and cloned for each id, so every list has the same
            // order.
            List<GenericObjectProperty> templates = GenericObjectProperty.FetchTemplates(cn, genericClassId);
            var lists = new Dictionary<Guid, GenericObjectProperties>();
            foreach (Guid id in genericObjectIds)
            {
                GenericObjectProperties list = NewList(templates);
                // Marked old before loading, so a property without a stored row is treated as
                // existing and is written only once it changes.
                foreach (GenericObjectProperty property in list)
                    property.MarkFetched();
                lists[id] = list;
            }
            // Skips the query when there are no properties or no objects to fill.
            if (templates.Count > 0 && genericObjectIds.Count > 0)
            {
                using (var dr = new SafeDataReader(Db.Command(cn, "select * from generic_object_value where generic_object_id = any(@ids)",
                    "@ids", genericObjectIds.ToArray()).ExecuteReader()))
                {
                    while (dr.Read())
                        lists[dr.GetGuid("generic_object_id")].GetGenericObjectProperty(dr.GetGuid("generic_class_property_id"))?.LoadValues(dr);
                }
            }
            return lists;
        }

        /// <summary>Writes every value (all) or the new and changed ones.</summary>
        internal void Write(NpgsqlConnection cn, Guid genericObjectId, bool all)
        {
            // Every write uses the caller's connection, so it joins whatever transaction the
            // caller has open.
            foreach (GenericObjectProperty property in this)
                if (all || property.IsNew || property.IsSelfDirty)
                    property.Write(cn, genericObjectId);
        }
    }
}
