// Working replacement of the Save Game Free asset (BayatGames.SaveGameFree), written for this
// project from its calls: each identifier is one file under Application.persistentDataPath,
// serialized by the given serializer and, when asked, encrypted by the given encoder.
using System.IO;
using System.Text;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public enum SaveGamePath { PersistentDataPath }

    public static class SaveGame
    {
        static string PathOf(string identifier, SaveGamePath savePath) => Path.Combine(Application.persistentDataPath, identifier);

        public static void Save<T>(string identifier, T obj, bool encode, string password, ISaveGameSerializer serializer,
            ISaveGameEncoder encoder, Encoding encoding, SaveGamePath savePath)
        {
            var stream = new MemoryStream();
            serializer.Serialize(obj, stream, encoding);
            string data = encoding.GetString(stream.ToArray());
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PathOf(identifier, savePath), encode ? encoder.Encode(data, password) : data, encoding);
        }

        /// <summary>Gives defaultValue when nothing is saved under the identifier.</summary>
        public static T Load<T>(string identifier, T defaultValue, bool encode, string password, ISaveGameSerializer serializer,
            ISaveGameEncoder encoder, Encoding encoding, SaveGamePath savePath)
        {
            if (!Exists(identifier, savePath)) return defaultValue;
            string data = File.ReadAllText(PathOf(identifier, savePath), encoding);
            if (encode) data = encoder.Decode(data, password);
            return serializer.Deserialize<T>(new MemoryStream(encoding.GetBytes(data)), encoding);
        }

        public static bool Exists(string identifier, SaveGamePath savePath) => File.Exists(PathOf(identifier, savePath));
    }
}

namespace BayatGames.SaveGameFree.Serializers
{
    public interface ISaveGameSerializer
    {
        void Serialize<T>(T obj, Stream stream, Encoding encoding);
        T Deserialize<T>(Stream stream, Encoding encoding);
    }

    /// <summary>JSON through Newtonsoft.Json.</summary>
    public class SaveGameJsonSerializer : ISaveGameSerializer
    {
        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            using var writer = new StreamWriter(stream, encoding);
            writer.Write(Newtonsoft.Json.JsonConvert.SerializeObject(obj));
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using var reader = new StreamReader(stream, encoding);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }
    }
}

namespace BayatGames.SaveGameFree.Encoders
{
    using System;
    using System.Security.Cryptography;

    public interface ISaveGameEncoder
    {
        string Encode(string input, string password);
        string Decode(string input, string password);
    }

    /// <summary>AES-256 with a key derived from the password; salt and IV are stored before the data, in Base64.</summary>
    public class SaveGameSimpleEncoder : ISaveGameEncoder
    {
        static Aes Cipher(string password, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
            return aes;
        }

        public string Encode(string input, string password)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16);
            using Aes aes = Cipher(password, salt);
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(input), iv);
            return Convert.ToBase64String([.. salt, .. iv, .. data]);
        }

        public string Decode(string input, string password)
        {
            byte[] bytes = Convert.FromBase64String(input);
            using Aes aes = Cipher(password, bytes[..16]);
            return Encoding.UTF8.GetString(aes.DecryptCbc(bytes[32..], bytes[16..32]));
        }
    }
}
