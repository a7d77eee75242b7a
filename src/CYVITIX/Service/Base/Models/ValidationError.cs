namespace CYVITIX.Service.Base.Models;

/// <summary>
/// Why an input was refused: a short title, the details and an ErrorCodes value.
/// </summary>
public class ValidationError
{
    public string Title { get; set; }
    public string Details { get; set; }
    public string ErrorCode { get; set; }
}
