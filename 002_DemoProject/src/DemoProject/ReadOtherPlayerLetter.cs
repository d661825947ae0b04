/*
 * Browses and submits letters through the server's message protocol and caches letters by number.
 * Init stores the view callbacks, registers ReceiveMsg for message-protocol replies and connects.
 * The SendMsg overloads then send page, current-letter or upload requests through SendMessage,
 * which marks a request as in flight. The owner must call CheckSendTimdOut and
 * CheckWriteSendTimedOut every frame, because only they advance the wait and timeout clocks with
 * Time.deltaTime. ReceiveMsg handles a reply only while a request is in flight; it updates the end
 * marker _letterIndex and the current number, and hands the letter to the view callback.
 */
using Server;
using System;
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public sealed class ReadOtherPlayerLetter : Singleton<ReadOtherPlayerLetter>, RoomUnit.IServerHandler
    {
        /// <summary>
        /// The error callback fires once the in-flight time passes this many seconds; the wait
        /// callback uses the shorter _waitTime.
        /// </summary>
        private float _timedOut = 3;    //超时三秒
        private float _waitTime =  1;   //等待时间
        private MsgPkg _localMsgPkg;    //信件包
        private Action<MsgPkg> _receiveMsgCb;   //信息回调
        private Action _errorCb;            //错误回调
        private Action _waiteCb;            //等待回调
        private Action<int> _writeCb;       //投稿回调
        private bool _isSending = false;    //发送中
        private bool _isWaitTime = false;   //等待时间标识
        private float _sendingTime = 0;     //发送时间
        private Dictionary<int, MsgPkg> _msgPkgCache = new Dictionary<int, MsgPkg>();   //信件缓存

        private bool _isWriteSend = false;      //是否投稿新的信件
        private bool _isWriteWait = false;      //是否等待投稿
        private float _writeTimedOut = 3;       //超时3秒
        private float _writeWaitTimeOut = 1;    //等待1秒后提示UI界面

        private float _writeWaitTime = 0;       //投稿后，投增加上传等待时间
        private float _writeTime = 0;           //上传时间

        /// <summary>
        /// End marker: 1 after the server reports no newer letter, -1 after it reports the
        /// earliest, 0 otherwise. SendMsg reads it so that paging away from an end re-requests the
        /// current number instead of stepping past it.
        /// </summary>
        private int _letterIndex = 0;   //游标

        /// <summary>
        /// Kept so ReSendMsg can replay the last browse or upload request; Init creates it.
        /// </summary>
        private CmdPackge _lastCmdPkg;  //最后的请求包

        // 初始化
        // 说明：receiveMsgCb 为接收服务器请求后执行的回调，waiteCb为等待回调，errorCb为超时回调
        public void Init(Action<MsgPkg> receiveMsgCb, Action waiteCb, Action errorCb)
        {
            _receiveMsgCb = receiveMsgCb;
            _waiteCb = waiteCb;
            _errorCb = errorCb;
            _localMsgPkg = new MsgPkg();
            _lastCmdPkg = new CmdPackge
            {
                flag = ProtocolFlag.MessageProtocol,
                pkg = new ProtocolPkg()
            };
            // -1 means no letter has been received yet, which makes the first SendMsg call ask for
            // the current letter.
            _localMsgPkg.number = -1;
            UnitySingleton<Network>.Instance.AddServiceListener(ProtocolFlag.MessageProtocol, ReceiveMsg);
            Connect();
        }

        // 检查发送超时
        public void CheckSendTimdOut()
        {
            if (_isSending)
            {
                _sendingTime += Time.deltaTime;
                // The wait callback fires at most once per request, after one second by default,
                // so the view can show a waiting hint. The error callback follows at three seconds
                // and ends the request.
                if (_isWaitTime && _sendingTime > _waitTime)
                {
                    _isWaitTime = false;
                    _waiteCb();
                }
                if (_sendingTime > _timedOut)
                {
                    _isSending = false;
                    _errorCb();
                    _sendingTime = 0;
                }
            }
        }

        //投稿超时
        public void CheckWriteSendTimedOut()
        {
            if (_isWriteSend)
            {
                _writeTime += Time.deltaTime;
                // Codes passed to the upload callback: 2 means still waiting after one second, 1
                // means timed out after three seconds, and ReceiveMsg passes 0 when a reply
                // arrives.
                if (_isWriteWait && _writeTime >= _writeWaitTimeOut)
                {
                    if (_writeCb != null)
                        _writeCb(2);
                    _isWriteWait = false;
                }
                if (_writeTime >= _writeTimedOut)
                {
                    _isWriteSend = false;
                    _isWriteWait = false;
                    _writeTime = 0;
                    if (_writeCb != null)
                    {
                        _writeCb(1);
                        // The callback is cleared after a timeout, so a late reply no longer
                        // reports 0 to this caller.
                        _writeCb = null;
                    }
                }
            }
        }

        //发送信件请求包
        public void SendMsg(string sqlCmd)
        {
            // Once a letter is current, a plain update request is ignored. Before that, any
            // command becomes update, so the first reply sets the starting number.
            if (sqlCmd.Equals("update") && _localMsgPkg.number > -1)
                return;

            //如果是初次连接，强制指定为请求当前信件
            if (_localMsgPkg.number == -1)
                sqlCmd = "update";

            MsgPkg msgPkg = new MsgPkg();
            // Paging steps one number away from the current letter, except when leaving an end.
            // For example, with current 5 after up hit the newest end (_letterIndex 1), bouttom
            // asks for 5 again while another up asks for 6. For update, the new package's number
            // is left as constructed.
            switch (sqlCmd)
            {
                case "up":
                    if (_letterIndex == -1)
                        msgPkg.number = _localMsgPkg.number;
                    else
                        msgPkg.number = _localMsgPkg.number + 1;
                    break;
                case "bouttom":
                    if (_letterIndex == 1)
                        msgPkg.number = _localMsgPkg.number;
                    else
                        msgPkg.number = _localMsgPkg.number - 1;
                    break;
            }
            MsgPkg cachePkg;
            //判断自身存在缓存中,直接判断发送向前向后的点击请求
            if (_msgPkgCache.TryGetValue(msgPkg.number, out cachePkg))
            {
                if (_receiveMsgCb != null)
                    _receiveMsgCb(cachePkg);
                _localMsgPkg.number = msgPkg.number;
                _letterIndex = 0;
                if (sqlCmd == "up")
                    SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1", new[] { "0", "0" });
                else if (sqlCmd == "bouttom")
                    SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1", new[] { "0", "0" });
                return;
            }
            //发送请求包
            CmdPackge package = CmdPkgPool.GetCmdPkg(ProtocolFlag.MessageProtocol, sqlCmd, msgPkg);
            SendMessage(package);
            _lastCmdPkg.flag = ProtocolFlag.MessageProtocol;
            _lastCmdPkg.pkg.cmd = package.pkg.cmd;
            // ReSendMsg replays this command name with msgPkg, the number asked for.
            _lastCmdPkg.pkg.pkg = msgPkg;
        }

        //投稿
        public void SendMsg(string name, string content, Action<int> writeCb)
        {
            MsgPkg msgPkg = new MsgPkg
            {
                name = name,
                msg = content,
            };
            CmdPackge package = CmdPkgPool.GetCmdPkg(ProtocolFlag.MessageProtocol, "upload", msgPkg);
            SendMessage(package);
            // An upload is tracked by two clocks: SendMessage starts the general send timeout, and
            // these flags start the upload timeout that CheckWriteSendTimedOut reads.
            _isWriteSend = true;
            _isWriteWait = true;
            _writeCb = writeCb;
            _lastCmdPkg.flag = ProtocolFlag.MessageProtocol;
            _lastCmdPkg.pkg.cmd = package.pkg.cmd;
            _lastCmdPkg.pkg.pkg = msgPkg;
        }

        //再发送上次的请求
        public void ReSendMsg()
        {
            if(_lastCmdPkg.flag == ProtocolFlag.None)
            {
                return;
            }
            // A pooled copy goes out: Network.SendPkg empties the package it sends.
            SendMessage(CmdPkgPool.GetCmdPkg(_lastCmdPkg.flag, _lastCmdPkg.pkg.cmd, _lastCmdPkg.pkg.pkg));
        }

        //接受服务器返回的回调函数
        public void ReceiveMsg(CmdPackge package)
        {
            // Replies that arrive with no request pending, including after CheckSendTimdOut has
            // timed out, are dropped.
            if (!_isSending)
                return;

            MsgPkg pkg = (MsgPkg)package.pkg.pkg;

            //如果信件包为空
            if(pkg == null)
            {
                _errorCb();
                _isSending = false;
                _isWaitTime = false;
                return;
            }

            //如果信件内容为空：只提示，不当作信件缓存或记为当前
            if(pkg.msg == null)
            {
                pkg.msg = "没有更多信使们的信，请稍后再试";
                if (_receiveMsgCb != null)
                    _receiveMsgCb(pkg);
                _isSending = false;
                _isWaitTime = false;
                return;
            }

            switch (package.pkg.cmd)
            {
                case "up":   // 触发向上翻页
                    // The server answers with sentinel texts at either end. Each is replaced by a
                    // notice, and the nonzero marker keeps that notice out of the cache and leaves
                    // the current number unchanged.
                    if(pkg.msg.Equals("无"))
                    {
                        pkg.msg = "没有更多信使们的信，请稍后再试";
                        _letterIndex = 1;
                    }
                    else
                    {
                        _letterIndex = 0;
                        // A real page turn broadcasts LOOKATTHELETTER_1 through MessageCenter, the
                        // same message sent on a cache hit.
                        SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1", new[] { "0", "0" });
                    }
                    break;
                case "bouttom":     // 触发向下翻页
                    if (pkg.msg.Equals("底"))
                    {
                        pkg.msg = "已是最早的信";
                        _letterIndex = -1;
                    }
                    else
                    {
                        _letterIndex = 0;
                        SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1", new[] { "0", "0" });
                    }
                    break;
                case "update":  //请求当前号的正确内容
                    _letterIndex = 0;
                    break;
                case "upload":  //投稿
                    // For example, local 7 and upload reply 8 gives 1: the new letter is shown and
                    // cached. Any other gap clears the pending flags and returns here, before the
                    // view callback.
                    int readSN = pkg.number - _localMsgPkg.number;
                    _writeTime = 0;
                    _isWriteSend = false;
                    _isWriteWait = false;
                    if (_writeCb != null)
                        _writeCb(0);    //写信回调
                    _writeCb = null;
                    //投稿直接跳转最新的信件
                    if (readSN != 1)
                    {
                        _isSending = false;
                        _isWaitTime = false;
                        return;
                    }
                    _letterIndex = 0;
                    break;
            }
            if (_receiveMsgCb != null)
                _receiveMsgCb(pkg);
            //正常跳转indexCode页的缓存
            if (_letterIndex == 0)
            {
                // Once the cache holds more than 50 letters it is emptied entirely, then refilled
                // as pages are viewed.
                if (_msgPkgCache.Count > 50)
                    _msgPkgCache.Clear();
                // On a duplicate number the first cached copy is kept; a re-fetched letter does
                // not replace it.
                if (!_msgPkgCache.ContainsKey(pkg.number))
                    _msgPkgCache.Add(pkg.number, pkg);
                //记录当前收到的包
                _localMsgPkg.number = pkg.number;
            }
            _isSending = false;
            _isWaitTime = false;
        }

        // 连接服务器
        public void Connect()
        {
            UnitySingleton<Network>.Instance.ConnectServer(()=>{
                //正常情况
            });
        }

        // 关闭网络连接
        public void Close()
        {
            UnitySingleton<Network>.Instance.Close();
            // With the cache emptied, browsing after a reconnect fetches every letter again; the
            // current number is kept.
            _msgPkgCache.Clear();
        }

        // 发送消息
        public void SendMessage(CmdPackge packge)
        {
            UnitySingleton<Network>.Instance.SendPkg(packge);
            // Every request, browse or upload, restarts the in-flight clock and re-arms the
            // one-time wait callback.
            _isSending = true;
            _isWaitTime = true;
            _sendingTime = 0;
        }
        
        /// <summary>
        /// This private overload broadcasts a named key-value update through MessageCenter; the
        /// public overload sends to the network.
        /// </summary>
        private void SendMessage(string msgType, string msgName, object msgContent)
        {
            KeyValuesUpdate kv = new KeyValuesUpdate(msgName, msgContent);
            MessageCenter.SendMessage(msgType, kv);
        } 

    }
}
