/// <summary>
/// Called by NetLanUDPListener with each datagram's text; returning true keeps listening for the next one.
/// </summary>
public delegate bool NetLanUDPDataRecived(string pData);
