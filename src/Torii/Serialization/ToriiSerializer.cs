/*
 * Writes a protobuf-net contract object to a file by its runtime type and reads one back as T;
 * File.Create replaces an existing file, and each stream is closed when the call ends.
 */
using System.IO;
using ProtoBuf;

namespace Torii.Serialization
{
    /// <summary>
    /// Writes and reads ProtoContract objects as protobuf files.
    /// </summary>
    public class ToriiSerializer
    {
        public void Serialize(object obj, string path)
        {
            using (FileStream file = File.Create(path))
            {
                Serializer.NonGeneric.Serialize(file, obj);
            }
        }

        public T Deserialize<T>(string path)
        {
            using (FileStream file = File.OpenRead(path))
            {
                return Serializer.Deserialize<T>(file);
            }
        }
    }
}
