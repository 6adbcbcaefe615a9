/// <summary>
/// Holds the type of the methods that handle a ServerEvent.
/// </summary>
public class ServerEventHandler
{
	public delegate void EventHandler(ServerEvent pEvent);
}
