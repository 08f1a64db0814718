// Stand-in for the host program's data SDK (Act.Framework.*, Act.Shared.Collections): an in-memory
// database of contacts, contact fields, custom tables whose records link to contacts, users and
// roles, pick lists and a workgroup folder. Filters, sorting, lookups and field get/set do the real
// work on that data.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Act.Framework.ComponentModel;
using Act.Framework.Contacts;
using Act.Framework.CustomEntities;
using Act.Framework.Database;
using Act.Framework.Entities;
using Act.Framework.MutableEntities;
using Act.Framework.PickLists;
using Act.Framework.Roles;
using Act.Framework.SupplementalFiles;
using Act.Framework.Synchronization;
using Act.Framework.Users;
using Act.Shared.Collections;

namespace Act.Framework
{
    public class ActFramework
    {
        /// <summary>
        /// This stub takes the database name and the workgroup folder in its constructor and has no
        /// log-on step. In the SDK, an ActFramework is created empty and opens a database through
        /// LogOn.
        /// </summary>
        public ActFramework(string databaseName, string workgroupFolder)
        {
            CurrentDatabase = databaseName;
            SupplementalFileManager = new SupplementalFileManager(workgroupFolder);
        }

        public ContactManager Contacts { get; } = new ContactManager();
        public CustomEntityManager CustomEntities { get; } = new CustomEntityManager();
        public RoleManager Roles { get; } = new RoleManager();
        public User CurrentUser { get; set; }
        public SupplementalFileManager SupplementalFileManager { get; }
        public SynchronizationManager SynchronizationManager { get; } = new SynchronizationManager();
        public string CurrentDatabase { get; }
        public PickListManager PickLists { get; } = new PickListManager();
        public CompanyManager Companies { get; } = new CompanyManager();
        public GroupManager Groups { get; } = new GroupManager();
        public OpportunityManager Opportunities { get; } = new OpportunityManager();

        /// <summary>The entities that satisfy every filter, in the order of the sort criteria.</summary>
        internal static List<T> Query<T>(IEnumerable<T> entities, SortCriteria[] sort, IFilterCriteria[] filters) where T : Entity
        {
            IEnumerable<T> result = entities.Where(e => filters == null || filters.All(f => f.Matches(e)));
            IOrderedEnumerable<T> ordered = null;
            foreach (SortCriteria criteria in sort ?? new SortCriteria[0])
            {
                Func<T, object> key = e => criteria.Field.GetValue(e);
                bool descending = criteria.Direction == ListSortDirection.Descending;
                if (ordered == null)
                    ordered = descending ? result.OrderByDescending(key, Comparer<object>.Default) : result.OrderBy(key, Comparer<object>.Default);
                else
                    ordered = descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
            }
            return (ordered ?? result).ToList();
        }
    }

    public interface IFilterCriteria
    {
        bool Matches(Entity entity);
    }

    public class ComparisonFilterCriteria : IFilterCriteria
    {
        public enum Operation
        {
            Equals,
            EqualTo,
            NotEqualTo,
            Like,
            GreaterThan,
            IsNull
        }

        /// <summary>Stands for a database NULL.</summary>
        public static readonly object NULL = DBNull.Value;

        private readonly MutableEntityFieldDescriptor field;
        private readonly Operation operation;
        private readonly object value;

        public ComparisonFilterCriteria(MutableEntityFieldDescriptor field, Operation operation, object value)
        {
            this.field = field;
            this.operation = operation;
            this.value = value;
        }

        /// <summary>As in SQL, a NULL field matches no comparison but IsNull.</summary>
        public bool Matches(Entity entity)
        {
            object fieldValue = field.GetValue(entity);
            if (operation == Operation.IsNull)
                return fieldValue == null;
            if (fieldValue == null)
                return false;
            switch (operation)
            {
                case Operation.NotEqualTo:
                    return Compare(fieldValue, value) != 0;
                case Operation.GreaterThan:
                    return Compare(fieldValue, value) > 0;
                case Operation.Like:
                    string pattern = "^" + Regex.Escape(Text(value)).Replace("%", ".*").Replace("_", ".") + "$";
                    return Regex.IsMatch(Text(fieldValue), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                default:
                    return Compare(fieldValue, value) == 0;
            }
        }

        private static int Compare(object fieldValue, object other)
        {
            if (fieldValue is DateTime date && DateTime.TryParse(Text(other), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime otherDate))
                return date.CompareTo(otherDate);
            if (!(fieldValue is string) && decimal.TryParse(Text(fieldValue), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal number)
                && decimal.TryParse(Text(other), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal otherNumber))
                return number.CompareTo(otherNumber);
            return string.Compare(Text(fieldValue), Text(other), StringComparison.OrdinalIgnoreCase);
        }

        private static string Text(object o) => Convert.ToString(o, CultureInfo.InvariantCulture);
    }

    /// <summary>Matches a date field that lies between start and end, both inclusive, by day.</summary>
    public class DateFilterCriteria : IFilterCriteria
    {
        private readonly MutableEntityFieldDescriptor field;
        private readonly DateTime start;
        private readonly DateTime end;

        public DateFilterCriteria(MutableEntityFieldDescriptor field, DateTime start, DateTime end)
        {
            this.field = field;
            this.start = start.Date;
            this.end = end.Date;
        }

        public bool Matches(Entity entity)
        {
            return field.GetValue(entity) is DateTime date && date.Date >= start && date.Date <= end;
        }
    }

    public class CompanyManager
    {
        /// <summary>The stand-in holds no company fields.</summary>
        public MutableEntityFieldDescriptor[] GetCompanyFieldDescriptors() => new MutableEntityFieldDescriptor[0];
    }

    public class GroupManager
    {
        /// <summary>The stand-in holds no group fields.</summary>
        public MutableEntityFieldDescriptor[] GetGroupFieldDescriptors() => new MutableEntityFieldDescriptor[0];
    }

    public class OpportunityManager
    {
        /// <summary>The stand-in holds no opportunity fields.</summary>
        public MutableEntityFieldDescriptor[] GetMutableEntityFieldDescriptors() => new MutableEntityFieldDescriptor[0];
    }
}

namespace Act.Framework.Database
{
    public enum FieldDataType
    {
        Character,
        Number,
        Currency,
        YesNo,
        Date,
        DateTime,
        ReverseDate
    }
}

namespace Act.Framework.ComponentModel
{
    public class DBFieldDescriptor
    {
        public DBFieldDescriptor(string displayName, FieldDataType fieldType)
        {
            DisplayName = displayName;
            ACTFieldType = fieldType;
        }

        public string DisplayName { get; }
        public FieldDataType ACTFieldType { get; }
    }
}

namespace Act.Framework.Entities
{
    public class Entity
    {
        /// <summary>Field values by the field's real name.</summary>
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>True until the entity has been saved.</summary>
        public bool IsNew { get; protected set; } = true;

        internal virtual void OnFieldChanged(MutableEntityFieldDescriptor field)
        {
        }
    }
}

namespace Act.Framework.MutableEntities
{
    public class MutableEntityFieldDescriptor : PropertyDescriptor
    {
        private readonly string displayName;

        public MutableEntityFieldDescriptor(string displayName, string realName, FieldDataType fieldType)
            : base(realName, null)
        {
            this.displayName = displayName;
            RealName = realName;
            ACTFieldType = fieldType;
        }

        /// <summary>TABLE.COLUMN, the name field changes are reported under.</summary>
        public string RealName { get; }
        public FieldDataType ACTFieldType { get; }
        public override string DisplayName => displayName;
        public override Type ComponentType => typeof(Entity);
        public override bool IsReadOnly => false;
        public override Type PropertyType => typeof(object);

        /// <summary>The value on that entity, or null when the field is empty.</summary>
        public override object GetValue(object component)
        {
            ((Entity)component).Values.TryGetValue(RealName, out object value);
            return value;
        }

        public override void SetValue(object component, object value)
        {
            var entity = (Entity)component;
            object old = GetValue(entity);
            entity.Values[RealName] = value;
            if (!Equals(old, value))
                entity.OnFieldChanged(this);
        }

        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) => false;
    }
}

namespace Act.Framework.Contacts
{
    public delegate void FieldChangedEventHandler(string fieldName);

    public class ContactFields
    {
        public event FieldChangedEventHandler FieldChanged;

        internal void Raise(string realName) => FieldChanged?.Invoke(realName);
    }

    public class Contact : Entity
    {
        private readonly ContactManager manager;

        internal Contact(ContactManager manager)
        {
            this.manager = manager;
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string ValidEmailAddress { get; set; }
        public ContactFields Fields { get; } = new ContactFields();

        public void Update()
        {
            manager.Save(this);
            IsNew = false;
        }

        public override string ToString() => string.Join(" ", new[] { FirstName, LastName }.Where(n => !string.IsNullOrEmpty(n)));

        internal override void OnFieldChanged(MutableEntityFieldDescriptor field) => Fields.Raise(field.RealName);
    }

    public class ContactList : List<Contact>
    {
        public ContactList()
        {
        }

        public ContactList(IEnumerable<Contact> contacts) : base(contacts)
        {
        }
    }

    public class ContactFieldDescriptor : MutableEntityFieldDescriptor
    {
        public ContactFieldDescriptor(string displayName, string realName, FieldDataType fieldType)
            : base(displayName, realName, fieldType)
        {
        }

        public string TableName => RealName.Contains(".") ? RealName.Substring(0, RealName.LastIndexOf('.')) : "";
        public string ColumnName => RealName.Substring(RealName.LastIndexOf('.') + 1);
    }

    public class ContactManager
    {
        private readonly List<ContactFieldDescriptor> fields = new List<ContactFieldDescriptor>();
        private readonly List<Contact> contacts = new List<Contact>();

        public ContactFieldDescriptor AddField(string displayName, string realName, FieldDataType fieldType = FieldDataType.Character)
        {
            var field = new ContactFieldDescriptor(displayName, realName, fieldType);
            fields.Add(field);
            return field;
        }

        /// <summary>A new, unsaved contact; Update saves it.</summary>
        public Contact CreateContact() => new Contact(this);

        internal void Save(Contact contact)
        {
            if (!contacts.Contains(contact))
                contacts.Add(contact);
        }

        /// <summary>With byRealName, the name is the field's real name; otherwise its display name.</summary>
        public ContactFieldDescriptor GetContactFieldDescriptor(string name, bool byRealName)
        {
            return fields.Find(f => string.Equals(byRealName ? f.RealName : f.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        }

        public ContactFieldDescriptor[] GetContactFieldDescriptors() => fields.ToArray();

        public IEnumerable<MutableEntityFieldDescriptor> GetMutableEntityFieldDescriptors() => fields.ToArray<MutableEntityFieldDescriptor>();

        public ContactList GetContactAsContactList(Contact contact) => new ContactList { contact };

        public ContactList GetContacts(SortCriteria[] sort, IFilterCriteria[] filters) => new ContactList(ActFramework.Query(contacts, sort, filters));

        public ContactList GetContactsByID(SortCriteria[] sort, Guid[] ids) => new ContactList(ActFramework.Query(contacts.Where(c => ids.Contains(c.ID)), sort, null));
    }
}

namespace Act.Framework.CustomEntities
{
    public class CustomEntityDescriptor
    {
        internal readonly List<CustomEntityFieldDescriptor> Fields = new List<CustomEntityFieldDescriptor>();
        internal readonly List<CustomSubEntity> Records = new List<CustomSubEntity>();

        public CustomEntityDescriptor(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public CustomEntityFieldDescriptor AddField(string displayName, FieldDataType fieldType = FieldDataType.Character)
        {
            var field = new CustomEntityFieldDescriptor(displayName, Name + "." + displayName, fieldType);
            Fields.Add(field);
            return field;
        }
    }

    public class CustomEntityFieldDescriptor : MutableEntityFieldDescriptor
    {
        public CustomEntityFieldDescriptor(string displayName, string realName, FieldDataType fieldType)
            : base(displayName, realName, fieldType)
        {
        }
    }

    public class CustomEntityManager
    {
        private readonly Dictionary<string, CustomEntityDescriptor> tables = new Dictionary<string, CustomEntityDescriptor>(StringComparer.OrdinalIgnoreCase);

        public CustomEntityDescriptor AddTable(string name)
        {
            var table = new CustomEntityDescriptor(name);
            tables[name] = table;
            return table;
        }

        /// <summary>The table with that name, or null.</summary>
        public CustomEntityDescriptor GetEntityDescriptor(string tableName)
        {
            tables.TryGetValue(tableName ?? "", out CustomEntityDescriptor table);
            return table;
        }

        /// <summary>The table's manager, or null when there is no table.</summary>
        public CustomSubEntityManager<T> GetSubEntityManager<T>(CustomEntityDescriptor table) where T : CustomSubEntity
        {
            return table == null ? null : new CustomSubEntityManager<T>(table);
        }
    }

    public class CustomSubEntityManager<T> where T : CustomSubEntity
    {
        private readonly CustomEntityDescriptor table;

        internal CustomSubEntityManager(CustomEntityDescriptor table)
        {
            this.table = table;
        }

        private IEnumerable<T> Records => table.Records.Cast<T>();

        public CustomEntityList<T> GetCustomSubEntities(Contact contact, SortCriteria[] sort, IFilterCriteria[] filters)
        {
            return new CustomEntityList<T>(ActFramework.Query(Records.Where(r => r.Contacts.Contains(contact)), sort, filters));
        }

        public CustomEntityList<T> GetCustomEntities(SortCriteria[] sort, IFilterCriteria[] filters)
        {
            return new CustomEntityList<T>(ActFramework.Query(Records, sort, filters));
        }

        public CustomEntityList<T> GetCustomEntitiesByID(SortCriteria[] sort, Guid[] ids)
        {
            return new CustomEntityList<T>(ActFramework.Query(Records.Where(r => ids.Contains(r.ID)), sort, null));
        }

        /// <summary>A new, unsaved record; Update saves it.</summary>
        public T CreateCustomEntity() => (T)new CustomSubEntity(table);

        public CustomEntityFieldDescriptor[] GetCustomEntityFieldDescriptors() => table.Fields.ToArray();

        public IEnumerable<DBFieldDescriptor> GetFieldDescriptors() => table.Fields.Select(f => new DBFieldDescriptor(f.DisplayName, f.ACTFieldType)).ToList();

        public IEnumerable<MutableEntityFieldDescriptor> GetMutableEntityFieldDescriptors() => table.Fields.ToArray<MutableEntityFieldDescriptor>();
    }

    public class CustomEntityList<T> : List<T>
    {
        public CustomEntityList(IEnumerable<T> items) : base(items)
        {
        }
    }

    public class CustomEntity : Entity
    {
        public virtual void Update()
        {
            IsNew = false;
        }
    }

    public class CustomSubEntity : CustomEntity
    {
        private readonly CustomEntityDescriptor table;
        internal readonly List<Contact> Contacts = new List<Contact>();

        internal CustomSubEntity(CustomEntityDescriptor table)
        {
            this.table = table;
        }

        public override void Update()
        {
            if (!table.Records.Contains(this))
                table.Records.Add(this);
            base.Update();
        }

        public void SetContacts(ContactList contacts)
        {
            Contacts.Clear();
            Contacts.AddRange(contacts);
        }

        public ContactList GetContacts(SortCriteria[] sort) => new ContactList(ActFramework.Query(Contacts, sort, null));
    }
}

namespace Act.Framework.Roles
{
    public class Role
    {
        public Role(string name)
        {
            Name = name;
        }

        public Guid RoleID { get; } = Guid.NewGuid();
        public string Name { get; }
    }

    public class RoleManager
    {
        private readonly List<Role> roles = new List<Role>();

        public RoleManager()
        {
            Role_Administrator = AddRole("Administrator");
        }

        public Role Role_Administrator { get; }

        public Role AddRole(string name)
        {
            var role = new Role(name);
            roles.Add(role);
            return role;
        }

        public Role GetRole(Guid roleId) => roles.Find(r => r.RoleID == roleId);
    }
}

namespace Act.Framework.Users
{
    public class User
    {
        public User(Role role, Contact contact)
        {
            Role = role;
            Contact = contact;
        }

        public Role Role { get; }

        /// <summary>The user's own contact record.</summary>
        public Contact Contact { get; }
    }
}

namespace Act.Framework.Synchronization
{
    public class SynchronizationManager
    {
        /// <summary>True when the open database is a sync subscriber (remote) copy.</summary>
        public bool IsSubscriberDB { get; set; }
    }
}

namespace Act.Framework.SupplementalFiles
{
    public enum SupplementalType
    {
        Layouts,
        Templates,
        Reports,
        Queries,
        Workgroup
    }

    public class SupplementalFileManager
    {
        internal SupplementalFileManager(string workgroupFolder)
        {
            Workgroup = new WorkgroupFiles(workgroupFolder);
        }

        public WorkgroupFiles Workgroup { get; }
    }

    public class WorkgroupFiles
    {
        private readonly string root;

        internal WorkgroupFiles(string root)
        {
            this.root = root;
        }

        /// <summary>The folder for that kind of workgroup file, created when asked.</summary>
        public string GetTypePath(SupplementalType type, bool create)
        {
            string path = Path.Combine(root, type.ToString());
            if (create)
                Directory.CreateDirectory(path);
            return path;
        }
    }
}

namespace Act.Framework.PickLists
{
    public class PickListItem
    {
        private readonly string text;

        public PickListItem(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public class PickList
    {
        public List<PickListItem> Items { get; } = new List<PickListItem>();
    }

    public class PickListManager
    {
        private readonly Dictionary<string, PickList> lists = new Dictionary<string, PickList>(StringComparer.OrdinalIgnoreCase);

        public PickList AddPickList(string name, params string[] items)
        {
            var list = new PickList();
            list.Items.AddRange(items.Select(i => new PickListItem(i)));
            lists[name] = list;
            return list;
        }

        /// <summary>Throws KeyNotFoundException for a missing list.</summary>
        public PickList GetPickListByName(string name) => lists[name];
    }
}

namespace Act.Shared.Collections
{
    public class SortCriteria
    {
        public SortCriteria(MutableEntityFieldDescriptor field, ListSortDirection direction)
        {
            Field = field;
            Direction = direction;
        }

        internal MutableEntityFieldDescriptor Field { get; }
        internal ListSortDirection Direction { get; }
    }
}
