using System;
using System.Linq;
using Csla;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// How the properties of one class map onto a target class when objects are converted: one entry
    /// per target property, in the target's order, each naming the source property type it takes its
    /// value from (Guid.Empty: not mapped). Never saved.
    /// </summary>
    public class GenericClassMap : BusinessBase<GenericClassMap>
    {
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<GenericClassPropertyMapList> PropertiesProperty = RegisterProperty<GenericClassPropertyMapList>(nameof(Properties));

        GenericClassMap() { }

        /// <summary>The target class's name.</summary>
        public string Name => GetProperty(NameProperty);

        public GenericClassPropertyMapList Properties => GetProperty(PropertiesProperty);

        public static GenericClassMap GetGenericClassMap(GenericClass targetClass)
        {
            GenericClassMap map = new GenericClassMap();
            map.LoadProperty(NameProperty, targetClass.Name);
            map.LoadProperty(PropertiesProperty, GenericClassPropertyMapList.NewList(targetClass));
            map.MarkOld();
            return map;
        }

        /// <summary>Maps each target property to the source property of the same property type, else to nothing.</summary>
        public void MatchProperties(GenericClass mappedGenericClass)
        {
            foreach (GenericClassPropertyMap propertyMap in Properties)
                propertyMap.MappedPropertyTypeId = mappedGenericClass.Properties.Any(p => p.PropertyTypeId == propertyMap.PropertyTypeId)
                    ? propertyMap.PropertyTypeId : Guid.Empty;
        }
    }

    /// <summary>The entries of a GenericClassMap, in the target class's property order.</summary>
    public class GenericClassPropertyMapList : BusinessBindingListBase<GenericClassPropertyMapList, GenericClassPropertyMap>
    {
        GenericClassPropertyMapList()
        {
            AllowNew = false;
        }

        internal static GenericClassPropertyMapList NewList(GenericClass targetClass)
        {
            GenericClassPropertyMapList list = new GenericClassPropertyMapList();
            list.MarkAsChild();
            foreach (GenericClassProperty property in targetClass.Properties.OrderBy(p => p.SortOrder))
                list.Add(GenericClassPropertyMap.NewGenericClassPropertyMap(property));
            return list;
        }
    }

    /// <summary>One target property and the source property type mapped onto it.</summary>
    public class GenericClassPropertyMap : BusinessBase<GenericClassPropertyMap>
    {
        public static readonly PropertyInfo<Guid> PropertyTypeIdProperty = RegisterProperty<Guid>(nameof(PropertyTypeId));
        public static readonly PropertyInfo<string> PropertyTypeNameProperty = RegisterProperty<string>(nameof(PropertyTypeName));
        public static readonly PropertyInfo<Guid> MappedPropertyTypeIdProperty = RegisterProperty<Guid>(nameof(MappedPropertyTypeId));
        public static readonly PropertyInfo<bool> IsDeprecatedProperty = RegisterProperty<bool>(nameof(IsDeprecated));

        GenericClassPropertyMap() { }

        public Guid PropertyTypeId => GetProperty(PropertyTypeIdProperty);
        public string PropertyTypeName => GetProperty(PropertyTypeNameProperty);

        /// <summary>Whether the target property is deprecated.</summary>
        public bool IsDeprecated => GetProperty(IsDeprecatedProperty);

        public Guid MappedPropertyTypeId
        {
            get { return GetProperty(MappedPropertyTypeIdProperty); }
            set { SetProperty(MappedPropertyTypeIdProperty, value); }
        }

        internal static GenericClassPropertyMap NewGenericClassPropertyMap(GenericClassProperty property)
        {
            GenericClassPropertyMap map = new GenericClassPropertyMap();
            map.LoadProperty(PropertyTypeIdProperty, property.PropertyTypeId);
            map.LoadProperty(PropertyTypeNameProperty, property.PropertyTypeName);
            map.LoadProperty(IsDeprecatedProperty, property.IsDeprecated);
            map.MarkOld();
            return map;
        }
    }
}
