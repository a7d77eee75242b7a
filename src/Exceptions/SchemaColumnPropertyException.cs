namespace CYVITIX.Service.Base.Exceptions;

/// <summary>
/// Thrown when a property, or the properties, of an entity type cannot be found in the model.
/// </summary>
public class SchemaColumnPropertyException : Exception
{
    public SchemaColumnPropertyException(string message) : base(message)
    {
    }
}
