using System.Runtime.Serialization;
using Server;
using Xunit;

namespace Tests
{
    public class ServerTests
    {
        [Fact]
        public void PacketsCarryMessagesAndGiftsAcross()
        {
            var msg = new ProtocolPkg { cmd = "upload", pkg = new MsgPkg { name = "猫", msg = "你好", number = 3, time = "2020-1-1" } };
            var back = (ProtocolPkg)Serialize.BinaryToSerialize(Serialize.SerializeToBinary(msg));
            var m = Assert.IsType<MsgPkg>(back.pkg);
            Assert.Equal(("upload", "猫", "你好", 3, "2020-1-1"), (back.cmd, m.name, m.msg, m.number, m.time));

            var gift = new ProtocolPkg { pkg = new GiftPkg { ticks = 637000000000000000 } };
            var g = (ProtocolPkg)Serialize.BinaryToSerialize(Serialize.SerializeToBinary(gift));
            Assert.Equal(637000000000000000, Assert.IsType<GiftPkg>(g.pkg).ticks);
        }

        [Fact]
        public void TypeOutsideTheAllowedListIsRefused()
        {
            byte[] data = Serialize.SerializeToBinary(new System.Collections.Generic.List<int> { 1 });
            Assert.Throws<SerializationException>(() => Serialize.BinaryToSerialize(data));
        }
    }
}
