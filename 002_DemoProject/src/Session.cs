/*
 * Plain data holder pairing a socket with its server type, address and port.
 */
using System.Net.Sockets;


public enum ServerType
{
    Borad,
    Letter
}

public class Session 
{
    public ServerType serverType;
    public Socket socket;
    public string ip;
    public int port;
    public float outTime;
}
