namespace CYVITIX.ServiceRegister;

/// <summary>
/// Marker for a module that registers with the host; it has no members.
/// </summary>
public interface IModule
{
}
