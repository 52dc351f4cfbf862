using System;
using System.Linq;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The properties of a generic class. SortOrder numbers them 0..n-1: AddNew appends, MoveUp and
    /// MoveDown swap with the neighbour, and a removal renumbers the rest. The list itself stays in
    /// load/add order; the UI shows it sorted by SortOrder.
    /// </summary>
    public class GenericClassProperties : BusinessBindingListBase<GenericClassProperties, GenericClassProperty>
    {
        GenericClassProperties()
        {
            // A property is added only for a chosen property type (AddNew(PropertyTypeInfo)).
            AllowNew = false;
        }

        /// <summary>Adds the property type at the end; a type already present is not added twice and its property is returned.</summary>
        public GenericClassProperty AddNew(PropertyTypeInfo propertyType)
        {
            GenericClassProperty property = this.FirstOrDefault(p => p.PropertyTypeId == propertyType.Id);
            if (property == null)
            {
                property = GenericClassProperty.NewGenericClassProperty(propertyType, Count);
                Add(property);
            }
            return property;
        }

        public void MoveUp(GenericClassProperty property) => Swap(property, property.SortOrder - 1);

        public void MoveDown(GenericClassProperty property) => Swap(property, property.SortOrder + 1);

        void Swap(GenericClassProperty property, int sortOrder)
        {
            GenericClassProperty neighbour = this.FirstOrDefault(p => p.SortOrder == sortOrder);
            if (neighbour == null)
                return;
            neighbour.SortOrder = property.SortOrder;
            property.SortOrder = sortOrder;
        }

        protected override void OnChildRemoved(GenericClassProperty item)
        {
            int sortOrder = 0;
            foreach (GenericClassProperty property in this.OrderBy(p => p.SortOrder).ToList())
                property.SortOrder = sortOrder++;
        }

        #region Data access
        internal static GenericClassProperties NewList()
        {
            GenericClassProperties list = new GenericClassProperties();
            list.MarkAsChild();
            return list;
        }

        internal static GenericClassProperties GetList(NpgsqlConnection cn, Guid genericClassId)
        {
            GenericClassProperties list = NewList();
            string sql = "select p.*, t.name as property_type_name, t.data_type, t.categorical_data_type_id, " +
                "c.name as categorical_data_type_name, u.name as unit_type_name " +
                "from generic_class_property p join property_type t on t.id = p.property_type_id " +
                "left join categorical_data_type c on c.id = t.categorical_data_type_id " +
                "left join unit_type u on u.id = t.unit_type_id " +
                "where p.generic_class_id = @id order by p.sort_order";
            using (var dr = new SafeDataReader(Db.Command(cn, sql, "@id", genericClassId).ExecuteReader()))
                while (dr.Read())
                    list.Add(GenericClassProperty.GetGenericClassProperty(dr));
            return list;
        }

        internal void Update(NpgsqlConnection cn, Guid genericClassId)
        {
            foreach (GenericClassProperty property in DeletedList)
                property.DeleteSelf(cn);
            foreach (GenericClassProperty property in this)
            {
                if (property.IsNew)
                    property.Insert(cn, genericClassId);
                else if (property.IsDirty)
                    property.Update(cn);
            }
        }
        #endregion
    }
}
