/// <summary>
/// Two empty subclasses of Pushwoosh that add nothing to its behaviour.
/// </summary>
public class PushNotificationsIOS : Pushwoosh {}
public class PushNotificationsWindows : Pushwoosh {}
