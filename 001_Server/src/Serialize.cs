/*
 * Converts objects to byte arrays and back with BinaryFormatter, XOR-ing every byte with one fixed
 * key after serializing and before deserializing. XOR with the same key is its own inverse, so a
 * single routine both applies and removes it. Deserializing goes through a nested binder that
 * resolves only four protocol package types by full name and throws for any other.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Server
{
    /// <summary>
    /// 序列化工具类
    /// </summary>
    public class Serialize
    {
        /// <summary>
        /// 二进制加密解密
        /// </summary>
        private static readonly byte xorKey = 0x98;

        #region ProtocolPkg的Serialize和Deserialize
        /// <summary>
        /// 将对象转化为二进制数据流
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns>二进制数据流</returns>
        public static byte[] SerializeToBinary(object obj)
        {
            MemoryStream memory = new MemoryStream();
            var formatter = new BinaryFormatter();
            formatter.Serialize(memory, obj);
            byte[] data = memory.ToArray();
            memory.Close();
            // The XOR runs in place on the fresh array from ToArray, so the caller receives the
            // transformed bytes.
            XorObfuscate(data);
            return data;
        }

        /// <summary>
        /// 将二进制数据流转化为对象
        /// </summary>
        /// <param name="data">二进制数据流</param>
        /// <returns>反序列化得到的对象</returns>
        public static object BinaryToSerialize(byte[] data)
        {
            // The caller's array is modified in place and afterwards holds the restored serialized
            // bytes.
            XorObfuscate(data);
            MemoryStream memory = new MemoryStream();
            memory.Write(data, 0, data.Length);
            // Write leaves the position at the end, so it is reset for Deserialize to read from
            // the start.
            memory.Position = 0;
            var formatter = new BinaryFormatter();
            formatter.Binder = new ProtocolBinder();
            object obj = formatter.Deserialize(memory);
            memory.Close();
            return obj;
        }
        #endregion

        /// <summary>
        /// 二进制异或混淆
        /// </summary>
        /// <param name="data">源数据</param>
        private static void XorObfuscate(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // Example: byte 0x01 becomes 0x99, and XOR-ing 0x99 again gives 0x01.
                data[i] = (byte)(data[i] ^ xorKey);
            }
        }

        /// <summary>
        /// 只允许反序列化协议包类型
        /// </summary>
        private sealed class ProtocolBinder : SerializationBinder
        {
            private static readonly Type[] allowedTypes =
            {
                typeof(ProtocolPkg),
                typeof(BasePkg),
                typeof(MsgPkg),
                typeof(GiftPkg)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in allowedTypes)
                {
                    // Only the full type name is compared; assemblyName is ignored.
                    if (type.FullName == typeName)
                    {
                        return type;
                    }
                }
                // Any other type name aborts the whole Deserialize call with this exception.
                throw new SerializationException("不允许的类型: " + typeName);
            }
        }
    }
}
