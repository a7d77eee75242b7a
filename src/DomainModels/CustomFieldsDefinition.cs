using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// One custom field definition. String members start empty rather than null on new instances.
    /// </summary>
    public class CustomFieldsDefinition : Entity
    {
        public string RemoteId { get; set; } = string.Empty;

        public string Label { get; set; } = string.Empty;

        public Dictionary<string, List<string>> PickListValues { get; set; } = new Dictionary<string, List<string>>();

        public string Type { get; set; }

        public string DependantWith { get; set; } = string.Empty;

        public string DefaultValue { get; set; } = string.Empty;


        /// <summary>
        /// Ordinal and the flags below are nullable, so null means unset rather than false or zero.
        /// </summary>
        public int? Ordinal { get; set; }

        // indicates whether the value of the custom field can be modified
        public bool? IsReadOnly { get; set; }

        // indicates the nullability status of the custom field.
        public bool? IsNullable { get; set; }

        // indicates that the custom field is hidden.
        public bool? IsHidden { get; set; }

        // indicates the length of the field for custom fields.
        public int? FieldLength { get; set; }

        // indicates the decimal length of the field for custom fields.
        public int? FieldDecimalLength { get; set; }

        /// <summary>
        /// Nullable, and set independently of the free-text Type string above.
        /// </summary>
        public CustomFieldType? CustomFieldType { get; set; }
    }
}
