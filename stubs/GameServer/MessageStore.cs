// Stand-in for the game server: board messages or letters kept in memory, numbered 1, 2, 3... as they arrive.
using System;
using System.Collections.Generic;
using Server;

namespace GameServer
{
    public class MessageStore
    {
        private readonly List<MsgPkg> _items = new List<MsgPkg>();

        /// <summary>
        /// 最新一条的编号，没有时为 0
        /// </summary>
        public int Newest
        {
            get { lock (_items) return _items.Count; }
        }

        /// <summary>
        /// 存入一条，返回带编号和时间的副本
        /// </summary>
        public MsgPkg Add(string name, string msg)
        {
            lock (_items)
            {
                var item = new MsgPkg
                {
                    name = name,
                    msg = msg,
                    number = _items.Count + 1,
                    // Shown as text by LookAtTheLetterPanel; same "year-month-..." form as the local letters.
                    time = DateTime.Now.ToString("yyyy-MM-dd HH:mm")
                };
                _items.Add(item);
                return Copy(item);
            }
        }

        /// <summary>
        /// 按编号取一条，没有时为 null
        /// </summary>
        public MsgPkg Get(int number)
        {
            lock (_items)
            {
                if (number < 1 || number > _items.Count) return null;
                return Copy(_items[number - 1]);
            }
        }

        // Replies get copies, so nothing a reply goes through can change the store.
        private static MsgPkg Copy(MsgPkg m)
        {
            return new MsgPkg { name = m.name, msg = m.msg, number = m.number, time = m.time };
        }
    }
}
