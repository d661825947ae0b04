/*
 * Keeps a single TCP connection to the game server and bridges its socket threads to the Unity
 * main thread. Init must run before any connect. Asynchronous connect, receive and send callbacks
 * run off the main thread. Received packets are queued under a lock, and Update dispatches them to
 * per-flag listeners, runs the connect-success callback and sends a heartbeat every sixty seconds.
 * Any socket error closes the connection.
 */
using Server;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class Network : UnitySingleton<Network>
{
    public delegate void NetworkHandle(CmdPackge pkg);

    private ReceivePkg _receivePkg;

    private Queue<CmdPackge> _messageQueue = new Queue<CmdPackge>();

    private Dictionary<ProtocolFlag, NetworkHandle> _messageListeners = new Dictionary<ProtocolFlag, NetworkHandle>();

    private CmdPackge _heartPkg;

    private float OUTTIME = 60;
    private float _outTime;
    private int _outCount;

    /// <summary>
    /// Host and port come from GAME_SERVER_HOST and GAME_SERVER_PORT when set; the host must be a
    /// literal IP since it goes through IPAddress.Parse.
    /// </summary>
    private string _ip = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "203.0.113.10";
    private int _port = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int port) ? port : 7799;

    private Socket _clientSocket;

    private Action _connentCallback;

    private Action _connectedCallback;  //连接成功后，由 Update 在主线程执行的回调

    #region 连接，重连，关闭

    public void Init()
    {
        // The heartbeat packet is reused for every beat, and heartbeat replies get a no-op
        // listener.
        _heartPkg = new CmdPackge { flag = ProtocolFlag.Heart, pkg = new ProtocolPkg() };
        _receivePkg = new ReceivePkg();
        AddServiceListener(ProtocolFlag.Heart, (pkg) => { });
    }

    public void ReConnectServer()
    {
        Close();
        ConnectServer();
    }

    public void ConnectServer(Action connectCallback = null)
    {
        // A live socket means the callback runs at once on the caller's thread; a dead one is
        // closed before reconnecting.
        if (_clientSocket != null)
        {
            if (_clientSocket.Connected)
            {
                connectCallback?.Invoke();
                _connentCallback = null;
                return;
            }
            else
            {
                Close();
            }
        }

        _connentCallback = connectCallback;
        ConnectServer();
    }

    private void ConnectServer()
    {
        try
        {
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPAddress ip = IPAddress.Parse(_ip);
            IPEndPoint ipendPoint = new IPEndPoint(ip, _port);
            _clientSocket.BeginConnect(ipendPoint, ConnectCallback, _clientSocket);
        }
        catch (Exception e)
        {
            Close();
        }
    }

    private void ConnectCallback(IAsyncResult result)
    {
        // 回调属于发起时的 socket（AsyncState）：重连换了 socket 后，旧 socket 迟到的回调不能去动新的
        if (result.AsyncState != _clientSocket) return;
        try
        {
            // Failures retry while _outCount is at most 3, so four attempts in all, reusing the
            // stored callback; the count resets only on success, so any later attempt after that
            // gets no retries.
            if (!_clientSocket.Connected)
            {
                _outCount++;

                if (_outCount <= 3)
                {
                    ConnectServer(_connentCallback);
                }

                return;
            }

            _clientSocket.EndConnect(result);
            _outCount = 0;
            if (_connentCallback != null)
            {
                _connectedCallback = _connentCallback;
                _connentCallback = null;
            }

            ReceivePkg();
        }
        catch (Exception e)
        {
            Close();
        }
    }
    #endregion


    #region 接收，接收回调，消息解析
    private void ReceivePkg()
    {
        try
        {
            if (!_clientSocket.Connected)
            {
                Close();
                return;
            }

            // Reads into the buffer's free tail, after any bytes kept from an incomplete packet.
            _clientSocket.BeginReceive(_receivePkg.Buffer, _receivePkg.Offset, _receivePkg.Size, SocketFlags.None, RecevieCallback, _clientSocket);
        }
        catch (Exception e)
        {
            Close();
        }
    }

    private void RecevieCallback(IAsyncResult result)
    {
        if (result.AsyncState != _clientSocket) return;
        try
        {
            if (!_clientSocket.Connected)
            {
                return;
            }

            int receiveLen = _clientSocket.EndReceive(result);
            if (receiveLen <= 0)
            {
                Close();
                return;
            }

            // Bad frame lengths throw from ParseMsg and close the socket in the catch below.
            _receivePkg.ParseMsg(receiveLen, ParseMsg);
            ReceivePkg();
        }
        catch (Exception e)
        {
            Close();
        }
    }

    private void ParseMsg(CmdPackge cmdPkg)
    {
        // Locked because the receive thread enqueues while Update drains the queue on the main
        // thread.
        lock (_messageQueue)
        {
            _messageQueue.Enqueue(cmdPkg);
        }
    }
    #endregion

    #region 发送,发送回调
    public void SendPkg(CmdPackge cmdPkg)
    {
        // When disconnected, the packet is dropped and a reconnect is started; the caller must
        // send it again.
        if (!_clientSocket.Connected)
        {
            ReConnectServer();
            return;
        }

        byte[] pkg = PksHelper.ProcessSendPkg(cmdPkg.flag, cmdPkg.pkg);

        try
        {
            _clientSocket.BeginSend(pkg, 0, pkg.Length, SocketFlags.None, SendCallback, _clientSocket);
        }
        catch (Exception e)
        {
            Close();
        }

        // The bytes are already built, so the packet is reset after sending; reusing a CmdPackge
        // means setting its flag again, as SendHeartbeat does.
        cmdPkg.flag = ProtocolFlag.NullPkg;
        cmdPkg.pkg.pkg = new BasePkg();
    }

    private void SendCallback(IAsyncResult result)
    {
        if (result.AsyncState != _clientSocket) return;
        try
        {
            _clientSocket.EndSend(result);
        }
        catch (Exception e)
        {
            Close();
        }
    }

    #endregion

    private void Update()
    {
        // Exchange reads and clears the callback atomically, so it runs once even if the connect
        // thread sets it meanwhile.
        Interlocked.Exchange(ref _connectedCallback, null)?.Invoke();

        if (_clientSocket != null && _clientSocket.Connected)
        {
            SendHeartbeat();
        }

        lock (_messageQueue)
        {
            // Listeners run on the main thread while the lock is held; packets whose flag has no
            // listener are discarded.
            while (_messageQueue.Count > 0)
            {
                CmdPackge cmd = _messageQueue.Dequeue();
                if (_messageListeners.ContainsKey(cmd.flag)) _messageListeners[cmd.flag]?.Invoke(cmd);
            }
        }
    }

    private void SendHeartbeat()
    {
        _outTime += Time.deltaTime;

        if (_outTime > OUTTIME)
        {
            _outTime = 0;
            _heartPkg.flag = ProtocolFlag.Heart;
            SendPkg(_heartPkg);
        }
    }

    public void Close()
    {
        if (_clientSocket == null)
        {
            return;
        }

        try
        {
            if (_clientSocket.Connected)
            {
                _clientSocket.Shutdown(SocketShutdown.Both);
            }
        }
        catch (Exception e)
        {
        }

        // The closed socket stays referenced, so ConnectServer later sees a non-null disconnected
        // socket; the heartbeat timer restarts and CmdPkgPool is cleared.
        _clientSocket.Close();
        _outTime = 0;
        CmdPkgPool.Clear();
    }

    #region 添加移除消息监听

    public void AddServiceListener(ProtocolFlag flag, NetworkHandle handler)
    {
        if (_messageListeners.ContainsKey(flag))
        {
            // Handlers combine into one multicast delegate; adding a handler twice makes it run
            // twice per packet.
            _messageListeners[flag] += handler;
        }
        else
        {
            _messageListeners.Add(flag, handler);
        }
    }

    public void RemoveServiceListener(ProtocolFlag flag, NetworkHandle handler)
    {
        if (!_messageListeners.ContainsKey(flag))
        {
            return;
        }

        _messageListeners[flag] -= handler;

        // Removing the last handler leaves null, so the flag's entry is dropped.
        if (_messageListeners[flag] == null)
        {
            _messageListeners.Remove(flag);
        }
    }
    #endregion
}
