/*
 * Expects the bytes that SerializeToBinary makes from a List<int> to make BinaryToSerialize throw
 * SerializationException, since that type is refused.
 */
using System.Runtime.Serialization;
using Server;
using Xunit;

namespace Tests
{
    public class ServerTests
    {
        [Fact]
        public void TypeOutsideTheAllowedListIsRefused()
        {
            byte[] data = Serialize.SerializeToBinary(new System.Collections.Generic.List<int> { 1 });
            Assert.Throws<SerializationException>(() => Serialize.BinaryToSerialize(data));
        }
    }
}
