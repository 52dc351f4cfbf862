/*
 * Edits all unit types as one bound collection and saves them in a single transaction. Loading
 * reads each row together with whether a property type refers to it, and CanEdit is false for
 * built-in or used units. The setters then refuse renames of such units, and the SQL in Write and
 * DeleteSelf checks again at save time. DataPortal_Update deletes removed units first and then
 * writes changed ones; any refusal throws before Commit, so none of the changes are saved.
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
    /// A unit of measure. A new one may be given its own id; a built-in one, or one that a property
    /// type uses, can be neither renamed nor deleted (CanEdit false); its symbol may change.
    /// </summary>
    public class UnitType : BusinessBase<UnitType>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> SymbolProperty = RegisterProperty<string>(nameof(Symbol));
        public static readonly PropertyInfo<bool> CanEditProperty = RegisterProperty<bool>(nameof(CanEdit));

        UnitType() { }

        public Guid Id
        {
            get { return GetProperty(IdProperty); }
            set
            {
                // The id may change only while the unit is new. Assigning a saved unit the id it
                // already has is allowed.
                if (!CanEditId && value != Id)
                    throw new InvalidOperationException("The id of a saved unit type can not be changed.");
                SetProperty(IdProperty, value);
            }
        }

        public bool CanEditId => IsNew;

        public bool CanEdit => GetProperty(CanEditProperty);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set
            {
                // The comparison is case-sensitive and treats null as "". For a locked unit "kg",
                // assigning "kg" passes but assigning "Kg" throws.
                if (!CanEdit && Name != (value ?? ""))
                    throw new InvalidOperationException(string.Format("The unit type '{0}' is built in or in use and can not be renamed.", Name));
                SetProperty(NameProperty, value);
            }
        }

        public string Symbol
        {
            get { return GetProperty(SymbolProperty); }
            set { SetProperty(SymbolProperty, value); }
        }

        public override string ToString() => Name;

        protected override void AddBusinessRules()
        {
            // This custom rule marks Guid.Empty as invalid, and the returned string is the
            // broken-rule message.
            BusinessRules.AddRule(IdProperty, () => Id == Guid.Empty ? "Id is required." : null);
            BusinessRules.AddRequired(NameProperty);
            BusinessRules.AddMaxLength(NameProperty, 50);
            BusinessRules.AddMaxLength(SymbolProperty, 20);
        }

        #region Factory and data access
        internal static UnitType NewUnitType()
        {
            UnitType unitType = new UnitType();
            // A new unit gets a random id and is always editable.
            unitType.LoadProperty(IdProperty, Guid.NewGuid());
            unitType.LoadProperty(CanEditProperty, true);
            return unitType;
        }

        internal static UnitType GetUnitType(SafeDataReader dr)
        {
            UnitType unitType = new UnitType();
            unitType.LoadProperty(IdProperty, dr.GetGuid("id"));
            unitType.LoadProperty(NameProperty, dr.GetString("name"));
            unitType.LoadProperty(SymbolProperty, dr.GetString("symbol"));
            // GetUnitType needs the is_in_use column, which only GetUnitTypesAsync's query
            // supplies.
            unitType.LoadProperty(CanEditProperty, !dr.GetBoolean("is_builtin") && !dr.GetBoolean("is_in_use"));
            unitType.MarkOld();
            return unitType;
        }

        // The conditions repeat CanEdit in the database, so a unit that became used meanwhile is refused too
        // (its symbol alone may still change).
        const string Editable = "not is_builtin and not exists (select 1 from property_type p where p.unit_type_id = unit_type.id)";

        internal void Write(NpgsqlConnection cn)
        {
            // The insert has no Editable check, since a new unit cannot be built in or in use yet.
            if (IsNew)
                Db.Command(cn, "insert into unit_type (id, name, symbol) values (@id, @name, @symbol)", "@id", Id, "@name", Name, "@symbol", Symbol).ExecuteNonQuery();
            else if (Db.Command(cn, "update unit_type set name = @name, symbol = @symbol where id = @id and (name = @name or " + Editable + ")",
                "@id", Id, "@name", Name, "@symbol", Symbol).ExecuteNonQuery() == 0)
                throw new InvalidOperationException(string.Format("The unit type '{0}' is built in or in use and can not be renamed.", Name));
        }

        internal void DeleteSelf(NpgsqlConnection cn)
        {
            // Built-in units, and units a property type refers to at save time, match no row, so
            // the delete throws.
            if (Db.Command(cn, "delete from unit_type where id = @id and " + Editable, "@id", Id).ExecuteNonQuery() == 0)
                throw new InvalidOperationException(string.Format("The unit type '{0}' is built in or in use and can not be deleted.", Name));
        }
        #endregion
    }

    /// <summary>All unit types, edited and saved as one collection (sorted by name when loaded).</summary>
    public class UnitTypes : BusinessBindingListBase<UnitTypes, UnitType>
    {
        UnitTypes() { }

        /// <summary>
        /// CSLA calls NewChild when a bound grid adds a row through AddNew.
        /// </summary>
        protected override UnitType NewChild() => UnitType.NewUnitType();

        public static Task<UnitTypes> GetUnitTypesAsync()
        {
            return Task.Run(() =>
            {
                UnitTypes list = new UnitTypes();
                using (NpgsqlConnection cn = Db.Open())
                using (var dr = new SafeDataReader(Db.Command(cn, "select u.*, exists (select 1 from property_type p where p.unit_type_id = u.id) as is_in_use " +
                    "from unit_type u order by lower(name)").ExecuteReader()))
                    while (dr.Read())
                        list.Add(UnitType.GetUnitType(dr));
                return list;
            });
        }

        protected override void DataPortal_Update()
        {
            using (NpgsqlConnection cn = Db.Open())
            using (NpgsqlTransaction tx = cn.BeginTransaction())
            {
                // Deleted units are in DeletedList, not in the list itself, so they are handled
                // first and separately.
                foreach (UnitType unitType in DeletedList)
                    unitType.DeleteSelf(cn);
                // IsDirty covers both new and changed units, and unchanged units are skipped.
                foreach (UnitType unitType in this.Where(u => u.IsDirty))
                    unitType.Write(cn);
                // If any Write or DeleteSelf throws before Commit, disposing the transaction rolls
                // back every change.
                tx.Commit();
            }
        }
    }
}
