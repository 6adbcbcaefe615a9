/// <summary>
/// Called by GameClient when an operation (connect, log-in, data received) has finished.
/// </summary>
public delegate void OnOperationFinished(bool pSuccess);
