/*
 * Holds string labels for phone kinds as static fields, read through the type, since an instance
 * of PhoneType carries no state.
 */
namespace CYVITIX.Service.Datastore.Postgres.Constants;

public class PhoneType
{
    public PhoneType()
    {

    }
    public static string Phone = "Phone";
    public static string Mobile = "Mobile";
    public static string External = "External";
    public static string Desk = "Desk";
    public static string Custom = "Custom";
}
