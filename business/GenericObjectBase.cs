/*
 * Loads, creates and copies editable generic objects through a static facade that checks the owner
 * kind first and throws for any kind other than project before touching data. Each editable object
 * wraps one GenericObject child. Wrap attaches the child and links it back to the wrapper, and
 * saving opens a connection and transaction, has the child write itself with the wrapper's Type,
 * then commits. For the grid, class properties are mapped onto fixed banks of numbered slot
 * properties by column kind, so GetNumberedProperties and the slot accessors must count in the
 * same class order. The list class saves its deletions and dirty rows together in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Core;
using Dravidor.Business;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>The kinds of owner a generic object has (generic_object.object_type).</summary>
    public static class GenericObjectType
    {
        /// <summary>
        /// The only kind CheckType accepts; any other value makes the GenericObjectBase factory
        /// methods throw ArgumentOutOfRangeException.
        /// </summary>
        public const int Project = 0;
    }

    /// <summary>An editable generic object of any owner kind: its data, id and type.</summary>
    public interface IGenericObject : IEditableBusinessObject
    {
        GenericObject GenericObject { get; }
        Guid Id { get; }
        int Type { get; }
        /// <summary>
        /// includeName also copies the name. Values are matched by property type, so properties the
        /// source lacks keep their own values.
        /// </summary>
        void CopyFrom(IGenericObject source, bool includeName);
    }

    /// <summary>A property of the grid's row type bound to one class property, with the column header.</summary>
    public class PropertyInfoFriendlyName
    {
        /// <summary>
        /// Holds the slot that names the grid column and the class property whose value that column
        /// shows and edits.
        /// </summary>
        public PropertyInfoFriendlyName(IPropertyInfo propertyInfo, GenericObjectProperty property)
        {
            PropertyInfo = propertyInfo;
            Property = property;
        }

        public IPropertyInfo PropertyInfo { get; }
        public GenericObjectProperty Property { get; }
        /// <summary>
        /// The header is the property type's name, so two class properties of the same type get the
        /// same header.
        /// </summary>
        public string FriendlyName => Property.PropertyTypeName;
    }

    /// <summary>Loads, creates and copies generic objects of any owner kind (GenericObjectType).</summary>
    public static class GenericObjectBase
    {
        /// <summary>
        /// The type is only checked here; every accepted type is loaded as a project object, so a
        /// new kind needs a branch here and in NewGenericObject.
        /// </summary>
        public static IGenericObject GetGenericObject(Guid id, int type)
        {
            CheckType(type);
            return ProjectGenericObject.GetProjectGenericObject(id);
        }

        /// <summary>
        /// Runs the synchronous load on a thread-pool thread; exceptions from CheckType or the load
        /// surface when the task is awaited.
        /// </summary>
        public static Task<IGenericObject> GetGenericObjectAsync(Guid id, int type) => Task.Run(() => GetGenericObject(id, type));

        /// <summary>A new, unsaved object of a class under a parent (Guid.Empty: the top), with empty values.</summary>
        public static IGenericObject NewGenericObject(int type, Guid projectId, GenericClass genericClass, Guid parentGenericObjectId)
        {
            CheckType(type);
            // Only genericClass.Id and genericClass.Name are used; a null genericClass throws
            // NullReferenceException after the type check.
            return ProjectGenericObject.NewProjectGenericObject(projectId, genericClass.Id, genericClass.Name, parentGenericObjectId);
        }

        /// <summary>
        /// Saves a copy of an object (new id; same class and values) and returns it. The copy goes
        /// beside the original, or under it with placeUnderOriginal; with uniqueName its name differs
        /// from those of the list's objects in the same folder.
        /// </summary>
        public static async Task<IGenericObject> CreateNewCopyAndSaveAsync(Guid id, int type, bool uniqueName, GenericObjectList list, bool placeUnderOriginal)
        {
            // Loading, building and naming run off the calling thread, and only the save is
            // awaited afterwards. The method returns the object that SaveAsync produces, not the
            // instance built inside this lambda.
            IGenericObject copy = await Task.Run(() =>
            {
                IGenericObject original = GetGenericObject(id, type);
                GenericObject source = original.GenericObject;
                // With placeUnderOriginal the copy's parent is the original itself; otherwise it
                // shares the original's parent, which is Guid.Empty at the top.
                Guid parentId = placeUnderOriginal ? source.Id : source.ParentGenericObjectId;
                // Built with the original's project and class, so CopyFrom finds a matching
                // property type for every property of the copy.
                IGenericObject newObject = ProjectGenericObject.NewProjectGenericObject(source.ProjectId, source.GenericClassId, source.GenericClassName, parentId);
                // Copies the name as well; the name is only replaced below when a unique one is
                // asked for.
                newObject.CopyFrom(original, true);
                // Without a list the copy keeps the original's exact name even when uniqueName is
                // set. Only objects under the chosen parent count as taken names, so a copy placed
                // under the original is compared with the original's children, not with its
                // siblings.
                if (uniqueName && list != null)
                    newObject.GenericObject.Name = UniqueName(source.Name, list.Where(i => i.ParentGenericObjectId == parentId).Select(i => i.Name));
                return newObject;
            });
            // SaveAsync returns the saved object; the cast expects it to still implement
            // IGenericObject.
            return (IGenericObject)await copy.SaveAsync();
        }

        /// <summary>
        /// Formats the copy name once from StringsScb.CopyOf0 and the original name, then appends a
        /// counter until the candidate is free. Example: if the formatted name and its variant
        /// ending in " (2)" are both taken, the loop tries " (3)" and returns it.
        /// </summary>
        static string UniqueName(string name, IEnumerable<string> taken)
        {
            // Compares case-insensitively in the current culture, so a sibling name that differs
            // only in case still counts as taken; duplicate names in taken are harmless.
            var names = new HashSet<string>(taken, StringComparer.CurrentCultureIgnoreCase);
            string copyName = string.Format(StringsScb.CopyOf0, name);
            string candidate = copyName;
            // Counting starts at 2, so the first variant after the plain copy name ends in " (2)".
            for (int i = 2; names.Contains(candidate); i++)
                candidate = copyName + " (" + i + ")";
            // The result is cut to 255 characters after the search.
            return candidate.Length > 255 ? candidate.Substring(0, 255) : candidate;
        }

        static void CheckType(int type)
        {
            if (type != GenericObjectType.Project)
                throw new ArgumentOutOfRangeException(nameof(type), type, "Unknown generic object type.");
        }
    }

    /// <summary>
    /// An editable root generic object of one owner kind; it owns a GenericObject child and saves
    /// it in one transaction. For the grid editor it exposes numbered properties: one per class
    /// property whose data type has a column, typed for that column (text, date, check box,
    /// categorical code), which GetNumberedProperties lists in class order.
    /// </summary>
    public abstract class GenericObjectBase<C> : BusinessBase<C>, IGenericObject where C : GenericObjectBase<C>
    {
        /// <summary>
        /// Registered with CSLA, but Id and Name read through the GenericObject child rather than
        /// through these property fields.
        /// </summary>
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        /// <summary>
        /// Holds the GenericObject child. Only Wrap loads it, and every value of the wrapper reads
        /// through it, so using a wrapper that Wrap did not build throws on first access.
        /// </summary>
        static readonly PropertyInfo<GenericObject> s_genericObject = RegisterProperty<GenericObject>(nameof(GenericObject));

        public GenericObject GenericObject => GetProperty(s_genericObject);
        public Guid Id => GenericObject.Id;

        /// <summary>
        /// Reads and writes go straight to the child's name; the wrapper itself stores no name.
        /// </summary>
        public string Name
        {
            get { return GenericObject.Name; }
            set { GenericObject.Name = value; }
        }

        /// <summary>
        /// The owner kind that Write passes to GenericObject.Write when saving, and that
        /// GenericObjectList reads for a newly saved object.
        /// </summary>
        public abstract int Type { get; }

        public override string ToString() => Name;

        /// <summary>Copies the values of the source's properties whose property type this object's class has too.</summary>
        public void CopyFrom(IGenericObject source, bool includeName)
        {
            if (includeName)
                Name = source.GenericObject.Name;
            // Walks this object's own properties, so the target class decides what is copied and
            // in what order. The first source property with the same property type wins, and
            // target values are overwritten even when already set.
            foreach (GenericObjectProperty property in GenericObject.Properties)
            {
                GenericObjectProperty from = source.GenericObject.Properties.FirstOrDefault(p => p.PropertyTypeId == property.PropertyTypeId);
                if (from != null)
                    property.CopyFrom(from, false);
            }
        }

        #region Factory and data access
        /// <summary>
        /// Builds a C through its non-public parameterless constructor and loads the child without
        /// change tracking. A child that is already stored marks the wrapper old, so a later save
        /// runs DataPortal_Update instead of DataPortal_Insert.
        /// </summary>
        internal static C Wrap(GenericObject genericObject)
        {
            C item = (C)Activator.CreateInstance(typeof(C), true);
            item.LoadProperty(s_genericObject, genericObject);
            // The link back from the child to the wrapper lets code holding only the GenericObject
            // reach the wrapper, for example to read its Type in
            // GenericObjectList.OnGenericObjectSaved.
            genericObject.IGenericObject = item;
            if (!genericObject.IsNew)
                item.MarkOld();
            return item;
        }

        /// <summary>
        /// After cloning, points the child's link back at this clone, so the child and its wrapper
        /// stay paired.
        /// </summary>
        protected override void OnCloned()
        {
            GenericObject.IGenericObject = this;
        }

        /// <summary>
        /// Insert and update both go through Save; what the child writes does not depend on which
        /// path was taken.
        /// </summary>
        protected override void DataPortal_Insert() => Save();

        protected override void DataPortal_Update() => Save();

        void Save()
        {
            // Each root save gets its own connection and transaction. If Write throws, Commit is
            // skipped and disposing the transaction rolls back the whole write.
            using (NpgsqlConnection cn = Db.Open())
            using (NpgsqlTransaction tx = cn.BeginTransaction())
            {
                Write(cn);
                tx.Commit();
            }
        }

        /// <summary>
        /// Also called by GenericObjectsBase, so a list save can write many objects on one shared
        /// connection and transaction.
        /// </summary>
        internal void Write(NpgsqlConnection cn) => GenericObject.Write(cn, Type);
        #endregion

        #region Numbered properties
        /// <summary>
        /// None marks a property with no grid column. It is still counted in GetNumberedProperties
        /// but never gets a slot.
        /// </summary>
        enum ColumnKind { None, Text, Date, Check, Code }

        /// <summary>
        /// Fixed banks of registered properties named TextProperty00 to TextProperty19 and so on.
        /// The sizes must match the public properties below, because class properties beyond a
        /// bank's size get no column.
        /// </summary>
        static readonly PropertyInfo<string>[] s_text = Slots<string>("TextProperty", 20);
        static readonly PropertyInfo<DateTime?>[] s_date = Slots<DateTime?>("DateProperty", 8);
        static readonly PropertyInfo<bool?>[] s_check = Slots<bool?>("CheckProperty", 12);
        static readonly PropertyInfo<long?>[] s_code = Slots<long?>("CodeProperty", 10);

        static PropertyInfo<T>[] Slots<T>(string prefix, int count)
        {
            // The index is formatted with two digits, so text slot 3 is registered as
            // TextProperty03, matching the public property's name.
            return Enumerable.Range(0, count).Select(i => RegisterProperty<T>(prefix + i.ToString("00"))).ToArray();
        }

        /// <summary>
        /// Dates get date columns, the three boolean-like types get check boxes, categorical types
        /// get codes unless they are flags, and string types get text. Any other type gets none.
        /// </summary>
        static ColumnKind KindOf(GenericObjectProperty property)
        {
            switch (property.PropertyTypeDataType)
            {
                case DataTypeEnum.Date:
                    return ColumnKind.Date;
                case DataTypeEnum.Boolean:
                case DataTypeEnum.CheckBox:
                case DataTypeEnum.CheckBoxLiteral:
                    return ColumnKind.Check;
                case DataTypeEnum.CategoricalDataType:
                    // Flags show as read-only text.
                    return property.CategoricalDataTypeIsFlags ? ColumnKind.Text : ColumnKind.Code;
                default:
                    return property.PropertyTypeDataType.IsString() ? ColumnKind.Text : ColumnKind.None;
            }
        }

        /// <summary>One entry per class property that has a grid column, in class order (as many as there are slots).</summary>
        public PropertyInfoFriendlyName[] GetNumberedProperties()
        {
            // Counts properties per kind in class order, so the n-th property of a kind pairs with
            // slot n, the same counting Slot uses. Example: a class with properties Date, Text,
            // Date yields DateProperty00, TextProperty00 and DateProperty01.
            var result = new List<PropertyInfoFriendlyName>();
            var used = new Dictionary<ColumnKind, int>();
            foreach (GenericObjectProperty property in GenericObject.Properties)
            {
                ColumnKind kind = KindOf(property);
                // For a kind not seen yet, n stays 0, so the first property of each kind takes
                // slot 00.
                used.TryGetValue(kind, out int n);
                used[kind] = n + 1;
                IPropertyInfo[] slots = kind == ColumnKind.Text ? s_text : kind == ColumnKind.Date ? s_date
                    : kind == ColumnKind.Check ? s_check : kind == ColumnKind.Code ? (IPropertyInfo[])s_code : null;
                // Kinds without a bank, and properties past a bank's size, are skipped but still
                // counted.
                if (slots != null && n < slots.Length)
                    result.Add(new PropertyInfoFriendlyName(slots[n], property));
            }
            return result.ToArray();
        }

        /// <summary>The n-th class property (0-based) of a column kind.</summary>
        GenericObjectProperty Slot(ColumnKind kind, int n)
        {
            // Recounts from the start on every call, matching GetNumberedProperties. The
            // post-decrement compares before counting down, so n = 0 returns the first match and n
            // = 2 the third. Null, when the class has too few properties of the kind, makes the
            // slot read null and ignore writes.
            foreach (GenericObjectProperty property in GenericObject.Properties)
                if (KindOf(property) == kind && n-- == 0)
                    return property;
            return null;
        }

        string GetText(int n)
        {
            GenericObjectProperty property = Slot(ColumnKind.Text, n);
            if (property == null)
                return null;
            // Flag categorical properties share the text kind but are shown through ValueText,
            // which joins the names of every set flag.
            return property.PropertyTypeDataType.IsString() ? property.StringValue : property.ValueText;
        }

        void SetText(int n, string value)
        {
            GenericObjectProperty property = Slot(ColumnKind.Text, n);
            // Writes only to real string properties, so edits to a flag column are dropped and the
            // column stays read-only.
            if (property != null && property.PropertyTypeDataType.IsString())
                property.StringValue = value;
        }

        /// <summary>
        /// Null both for a slot with no class property and for an empty date.
        /// </summary>
        DateTime? GetDate(int n) => Slot(ColumnKind.Date, n)?.DateTimeValue;

        void SetDate(int n, DateTime? value)
        {
            GenericObjectProperty property = Slot(ColumnKind.Date, n);
            if (property != null)
                property.DateTimeValue = value;
        }

        /// <summary>
        /// Null both for a slot with no class property and for an unset boolean.
        /// </summary>
        bool? GetCheck(int n) => Slot(ColumnKind.Check, n)?.BoolValue;

        void SetCheck(int n, bool? value)
        {
            GenericObjectProperty property = Slot(ColumnKind.Check, n);
            if (property != null)
                property.BoolValue = value;
        }

        /// <summary>Null when the stored code is none of the type's values, so the combo cell shows blank.</summary>
        long? GetCode(int n)
        {
            GenericObjectProperty property = Slot(ColumnKind.Code, n);
            // A stored code that matches none of the type's values reads as null, so the combo
            // cell shows blank.
            return property != null && property.IsKnownCode(property.IntegerValue) ? property.IntegerValue : (long?)null;
        }

        void SetCode(int n, long? value)
        {
            GenericObjectProperty property = Slot(ColumnKind.Code, n);
            if (property != null)
                property.IntegerValue = value ?? 0;
        }

        /// <summary>
        /// Each numbered property forwards to its slot accessor by index. The values live in the
        /// class properties; the registered slot fields only name the columns.
        /// </summary>
        public string TextProperty00 { get => GetText(0); set => SetText(0, value); }
        public string TextProperty01 { get => GetText(1); set => SetText(1, value); }
        public string TextProperty02 { get => GetText(2); set => SetText(2, value); }
        public string TextProperty03 { get => GetText(3); set => SetText(3, value); }
        public string TextProperty04 { get => GetText(4); set => SetText(4, value); }
        public string TextProperty05 { get => GetText(5); set => SetText(5, value); }
        public string TextProperty06 { get => GetText(6); set => SetText(6, value); }
        public string TextProperty07 { get => GetText(7); set => SetText(7, value); }
        public string TextProperty08 { get => GetText(8); set => SetText(8, value); }
        public string TextProperty09 { get => GetText(9); set => SetText(9, value); }
        public string TextProperty10 { get => GetText(10); set => SetText(10, value); }
        public string TextProperty11 { get => GetText(11); set => SetText(11, value); }
        public string TextProperty12 { get => GetText(12); set => SetText(12, value); }
        public string TextProperty13 { get => GetText(13); set => SetText(13, value); }
        public string TextProperty14 { get => GetText(14); set => SetText(14, value); }
        public string TextProperty15 { get => GetText(15); set => SetText(15, value); }
        public string TextProperty16 { get => GetText(16); set => SetText(16, value); }
        public string TextProperty17 { get => GetText(17); set => SetText(17, value); }
        public string TextProperty18 { get => GetText(18); set => SetText(18, value); }
        public string TextProperty19 { get => GetText(19); set => SetText(19, value); }

        /// <summary>
        /// Eight date slots, matching the size of s_date.
        /// </summary>
        public DateTime? DateProperty00 { get => GetDate(0); set => SetDate(0, value); }
        public DateTime? DateProperty01 { get => GetDate(1); set => SetDate(1, value); }
        public DateTime? DateProperty02 { get => GetDate(2); set => SetDate(2, value); }
        public DateTime? DateProperty03 { get => GetDate(3); set => SetDate(3, value); }
        public DateTime? DateProperty04 { get => GetDate(4); set => SetDate(4, value); }
        public DateTime? DateProperty05 { get => GetDate(5); set => SetDate(5, value); }
        public DateTime? DateProperty06 { get => GetDate(6); set => SetDate(6, value); }
        public DateTime? DateProperty07 { get => GetDate(7); set => SetDate(7, value); }

        /// <summary>
        /// Twelve check slots, matching the size of s_check.
        /// </summary>
        public bool? CheckProperty00 { get => GetCheck(0); set => SetCheck(0, value); }
        public bool? CheckProperty01 { get => GetCheck(1); set => SetCheck(1, value); }
        public bool? CheckProperty02 { get => GetCheck(2); set => SetCheck(2, value); }
        public bool? CheckProperty03 { get => GetCheck(3); set => SetCheck(3, value); }
        public bool? CheckProperty04 { get => GetCheck(4); set => SetCheck(4, value); }
        public bool? CheckProperty05 { get => GetCheck(5); set => SetCheck(5, value); }
        public bool? CheckProperty06 { get => GetCheck(6); set => SetCheck(6, value); }
        public bool? CheckProperty07 { get => GetCheck(7); set => SetCheck(7, value); }
        public bool? CheckProperty08 { get => GetCheck(8); set => SetCheck(8, value); }
        public bool? CheckProperty09 { get => GetCheck(9); set => SetCheck(9, value); }
        public bool? CheckProperty10 { get => GetCheck(10); set => SetCheck(10, value); }
        public bool? CheckProperty11 { get => GetCheck(11); set => SetCheck(11, value); }

        /// <summary>
        /// Ten code slots, matching the size of s_code.
        /// </summary>
        public long? CodeProperty00 { get => GetCode(0); set => SetCode(0, value); }
        public long? CodeProperty01 { get => GetCode(1); set => SetCode(1, value); }
        public long? CodeProperty02 { get => GetCode(2); set => SetCode(2, value); }
        public long? CodeProperty03 { get => GetCode(3); set => SetCode(3, value); }
        public long? CodeProperty04 { get => GetCode(4); set => SetCode(4, value); }
        public long? CodeProperty05 { get => GetCode(5); set => SetCode(5, value); }
        public long? CodeProperty06 { get => GetCode(6); set => SetCode(6, value); }
        public long? CodeProperty07 { get => GetCode(7); set => SetCode(7, value); }
        public long? CodeProperty08 { get => GetCode(8); set => SetCode(8, value); }
        public long? CodeProperty09 { get => GetCode(9); set => SetCode(9, value); }
        #endregion
    }

    /// <summary>
    /// An editable root list of generic objects (the grid editor's rows); saving writes the changed
    /// and removed objects in one transaction.
    /// </summary>
    public abstract class GenericObjectsBase<T, C> : BusinessBindingListBase<T, C>
        where T : GenericObjectsBase<T, C>
        where C : GenericObjectBase<C>
    {
        protected GenericObjectsBase()
        {
            // Bound grids cannot add rows to this list.
            AllowNew = false;
        }

        protected override void DataPortal_Update()
        {
            // Deletions run before writes, in the same transaction, so the changes either all
            // commit or none do.
            using (NpgsqlConnection cn = Db.Open())
            using (NpgsqlTransaction tx = cn.BeginTransaction())
            {
                // Removed objects that were never saved have no stored row, so they are dropped
                // without a delete.
                foreach (C item in DeletedList)
                    if (!item.IsNew)
                        GenericObject.Delete(cn, item.Id);
                // Only dirty rows are written, each through its own Write, which passes its Type.
                foreach (C item in this)
                    if (item.IsDirty)
                        item.Write(cn);
                tx.Commit();
            }
        }
    }
}
