namespace CYVITIX.Service.Base.Constants;

/// <summary>
/// Error codes carried by ValidationError.
/// </summary>
public static class ErrorCodes
{
    public const string InvalidInput = "InvalidInput";
}
