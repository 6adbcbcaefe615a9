// Stand-in for the Pushwoosh push SDK: only the base class that PushNotifications.cs extends.
public class Pushwoosh { }
