// Stand-in for the game server: TCP on 127.0.0.1, frames [int32 LE N][int32 LE ProtocolFlag][N-4 bytes Server.Serialize body], answers from in-memory stores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Server;

namespace GameServer
{
    public class StandInServer
    {
        /// <summary>
        /// 单帧 N 的上限，超过即断开该连接（客户端收包缓冲 ReceivePkg.Buffer 为 8192）
        /// </summary>
        private const int MaxFrameLength = 1024 * 1024;

        /// <summary>
        /// 留言板为空或翻到头时的回复（MessageBoardPanel.ReceiveMsg）
        /// </summary>
        public const string NoMessage = "没有消息";

        /// <summary>
        /// 信件向新翻过最新一封（ReadOtherPlayerLetter.ReceiveMsg）
        /// </summary>
        public const string NoNewer = "无";

        /// <summary>
        /// 信件向旧翻过最早一封（ReadOtherPlayerLetter.ReceiveMsg）
        /// </summary>
        public const string NoOlder = "底";

        private TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        /// <summary>
        /// 留言板消息
        /// </summary>
        public MessageStore Board { get; } = new MessageStore();

        /// <summary>
        /// 其他玩家的信
        /// </summary>
        public MessageStore Letters { get; } = new MessageStore();

        /// <summary>
        /// 实际监听的端口
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// 每个请求一行日志，null 时不输出
        /// </summary>
        public Action<string> Log;

        /// <summary>
        /// 服务器的时钟（礼物回复按客户端的时区给出它），测试可换成固定时刻
        /// </summary>
        public Func<DateTime> Now = () => DateTime.Now;

        /// <summary>
        /// 在 127.0.0.1 上监听，port 为 0 时取一个空闲端口
        /// </summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(() => AcceptLoop(_listener));
        }

        /// <summary>
        /// 停止监听并断开所有连接
        /// </summary>
        public void Stop()
        {
            _listener?.Stop();
            _listener = null;
            TcpClient[] clients;
            lock (_clients)
            {
                clients = _clients.ToArray();
                _clients.Clear();
            }
            foreach (var c in clients) c.Close();
        }

        private async Task AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // listener stopped
                }
                lock (_clients) _clients.Add(client);
                _ = Task.Run(() => ClientLoop(client));
            }
        }

        private async Task ClientLoop(TcpClient client)
        {
            var stream = client.GetStream();
            byte[] buffer = new byte[8192];
            int offset = 0;
            try
            {
                while (true)
                {
                    if (offset == buffer.Length) Array.Resize(ref buffer, buffer.Length * 2);
                    int read = await stream.ReadAsync(buffer, offset, buffer.Length - offset);
                    if (read <= 0) break;
                    offset += read;

                    // Same parse as ReceivePkg.ParseMsg: a frame may arrive in pieces, or several in one read.
                    while (offset >= 8)
                    {
                        int n = BitConverter.ToInt32(buffer, 0);
                        if (n < 4 || n > MaxFrameLength) throw new InvalidDataException("bad frame length " + n);
                        if (offset - 4 < n)
                        {
                            if (buffer.Length < n + 4) Array.Resize(ref buffer, n + 4);
                            break;
                        }
                        var flag = (ProtocolFlag)BitConverter.ToInt32(buffer, 4);
                        byte[] body = new byte[n - 4];
                        Array.Copy(buffer, 8, body, 0, body.Length);
                        Array.Copy(buffer, n + 4, buffer, 0, offset - (n + 4));
                        offset -= n + 4;

                        byte[] reply = Handle(flag, body);
                        if (reply != null) stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Log?.Invoke("connection closed: " + e.Message);
            }
            finally
            {
                lock (_clients) _clients.Remove(client);
                client.Close();
            }
        }

        /// <summary>
        /// 处理一帧，返回要发回的整帧，不回复时为 null
        /// </summary>
        private byte[] Handle(ProtocolFlag flag, byte[] body)
        {
            ProtocolPkg request;
            try
            {
                request = Serialize.BinaryToSerialize(body) as ProtocolPkg;
            }
            catch (Exception e)
            {
                Log?.Invoke(flag + " unreadable body: " + e.Message);
                return null;
            }
            if (request == null)
            {
                Log?.Invoke(flag + " body is not a ProtocolPkg");
                return null;
            }

            BasePkg answer;
            switch (flag)
            {
                case ProtocolFlag.MsgBoard:
                    answer = AnswerBoard(request.cmd, request.pkg as MsgPkg ?? new MsgPkg());
                    break;
                case ProtocolFlag.MessageProtocol:
                    answer = AnswerLetter(request.cmd, request.pkg as MsgPkg ?? new MsgPkg());
                    break;
                case ProtocolFlag.Gift:
                    // GiftUnit.ReceiveMsg reads the hour of these ticks as local time: the server's clock in
                    // the client's zone, which is how far the ticks it sent are from UTC, to the quarter hour.
                    long quarter = TimeSpan.TicksPerMinute * 15;
                    long zone = ((request.pkg as GiftPkg)?.ticks ?? 0) - DateTime.UtcNow.Ticks;
                    answer = new GiftPkg { ticks = Math.Max(0, Now().ToUniversalTime().Ticks + (long)Math.Round((double)zone / quarter) * quarter) };
                    break;
                default:
                    // Heart, and any other flag: no answer.
                    Log?.Invoke(flag + " " + request.cmd + " (no reply)");
                    return null;
            }

            Log?.Invoke(flag + " " + request.cmd + " " + Describe(request.pkg) + " -> " + Describe(answer));
            // Replies are routed by flag only (Network.Update) and read cmd, so both are echoed.
            var reply = new ProtocolPkg { cmd = request.cmd, pkg = answer };
            byte[] replyBody = Serialize.SerializeToBinary(reply);
            byte[] frame = new byte[8 + replyBody.Length];
            BitConverter.GetBytes(replyBody.Length + 4).CopyTo(frame, 0);
            BitConverter.GetBytes((int)flag).CopyTo(frame, 4);
            replyBody.CopyTo(frame, 8);
            return frame;
        }

        /// <summary>
        /// 留言板：一次回一条，编号越大越新；列表上旧下新（"up" 插在顶部，"bouttom" 接在底部）
        /// </summary>
        private MsgPkg AnswerBoard(string cmd, MsgPkg req)
        {
            MsgPkg found;
            switch (cmd)
            {
                case "update":
                    // MessageBoardPanel.MessageBoardButton sends number 0; ReceiveMsg shows the reply as the
                    // first row and keeps its number as both ends of the list: the newest message.
                    found = Board.Get(Board.Newest);
                    break;
                case "up":
                    // Update sends the oldest loaded number and ReceiveMsg puts the reply on top: number - 1.
                    found = Board.Get(req.number - 1);
                    break;
                case "bouttom":
                    // Update sends the newest loaded number and ReceiveMsg appends the reply: number + 1.
                    found = Board.Get(req.number + 1);
                    break;
                case "upload":
                    // OnTheInput sends {name, msg, number}; the number is ignored, the message gets the next
                    // one. ReceiveMsg only clears the pending flag for it, so the stored message is echoed.
                    found = Board.Add(req.name, req.msg);
                    break;
                default:
                    found = null;
                    break;
            }
            // MessageBoardPanel.ReceiveMsg treats "没有消息" as nothing to show.
            return found ?? new MsgPkg { msg = NoMessage, number = req.number };
        }

        /// <summary>
        /// 其他玩家的信：编号越大越新，客户端已把要看的编号算好
        /// </summary>
        private BasePkg AnswerLetter(string cmd, MsgPkg req)
        {
            MsgPkg found;
            switch (cmd)
            {
                case "update":
                    // ReadOtherPlayerLetter.SendMsg sends it only before any letter is known; ReceiveMsg makes
                    // the reply's number current: the newest letter. With none, msg null and number 0:
                    // ReceiveMsg shows "没有更多信使们的信" and the next request is "update" again.
                    found = Letters.Get(Letters.Newest) ?? new MsgPkg { number = 0 };
                    break;
                case "up":
                    // SendMsg sends current + 1 (already applied), or current again after "底": return that
                    // letter itself. Past the newest, "无". Below 1 the oldest letter is the next one up.
                    found = req.number > Letters.Newest ? null : Letters.Get(Math.Max(req.number, 1));
                    found = found ?? new MsgPkg { msg = NoNewer, number = req.number };
                    break;
                case "bouttom":
                    // SendMsg sends current - 1 (already applied), or current again after "无": return that
                    // letter itself. Below 1, "底". Above the newest (the store is smaller than the client
                    // remembers) the newest is the next one down.
                    found = req.number < 1 ? null : Letters.Get(Math.Min(req.number, Letters.Newest));
                    found = found ?? new MsgPkg { msg = NoOlder, number = req.number };
                    break;
                case "upload":
                    // SendMsg(name, content, writeCb) sends {name, msg}; ReceiveMsg reads the reply's number
                    // (current + 1 shows it).
                    found = Letters.Add(req.name, req.msg);
                    break;
                default:
                    // ReceiveMsg takes a null pkg as the error answer.
                    found = null;
                    break;
            }
            return found;
        }

        private static string Describe(BasePkg pkg)
        {
            if (pkg is MsgPkg m) return "{" + m.number + " " + m.name + ": " + m.msg + "}";
            if (pkg is GiftPkg g) return "{ticks " + g.ticks + "}";
            return pkg == null ? "null" : pkg.GetType().Name;
        }
    }
}
