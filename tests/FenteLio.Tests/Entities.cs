using System;
using FenteLio.Extensions;

namespace FenteLio.Tests
{
    /// <summary>
    /// An entity with the audit fields that BaseEntityHelper stamps by name.
    /// </summary>
    public class AuditedEntity
    {
        public Guid Id { get; set; }
        public long CreationDate { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreationPlatform { get; set; } = "";
        public long ModificationDate { get; set; }
        public Guid ModifiedBy { get; set; }
        public string ModificationPlatform { get; set; } = "";
        public bool IsDeleted { get; set; }
        public long DeletionDate { get; set; }
        public Guid DeletedBy { get; set; }
        public string DeletionPlatform { get; set; } = "";
    }

    public class Person
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
        public long Version { get; set; }
        public int? Rank { get; set; }
    }

    /// <summary>
    /// An entity whose creator may be null and whose modification date is a DateTime, not the
    /// tick count that BaseEntityHelper writes.
    /// </summary>
    public class LooselyTypedEntity
    {
        public Guid? CreatedBy { get; set; }
        public string CreationPlatform { get; set; }
        public DateTime ModificationDate { get; set; }
    }

    /// <summary>
    /// The type name that SQLiteQueryHelper treats apart.
    /// </summary>
    public class Sync
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public long Version { get; set; }
        public string SerializedEntityToSync { get; set; }
    }

    public class Order
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public long Version { get; set; }
        public string SerializedEntityToSync { get; set; }
        [SkipPropertyForQuery]
        public string Display { get; set; }
        public decimal Amount { get; set; }
    }
}

namespace NS.Entities
{
    public class X
    {
    }
}
