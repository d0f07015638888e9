// Stand-in for SQLiteNetExtensions' relationship attributes; no registry here serves it.
// sqlite-net sees every navigation property as ignored; SQLiteDataStore loads and cascades them.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation { None = 0, CascadeRead = 1, CascadeInsert = 2, CascadeDelete = 4, All = CascadeRead | CascadeInsert | CascadeDelete }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    public class OneToManyAttribute : RelationshipAttribute { }

    public class ManyToOneAttribute : RelationshipAttribute { }

    public class OneToOneAttribute : RelationshipAttribute { }
}
