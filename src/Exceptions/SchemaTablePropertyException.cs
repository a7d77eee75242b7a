namespace CYVITIX.Service.Base.Exceptions;

/// <summary>
/// Thrown when the table of an entity type cannot be resolved from the model.
/// </summary>
public class SchemaTablePropertyException : Exception
{
    public SchemaTablePropertyException(string message) : base(message)
    {
    }
}
