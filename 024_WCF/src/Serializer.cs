using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WCF
{
    /// <summary>A saved login (user name and password) kept in a local file such as userdata.dat.</summary>
    [Serializable]
    public class localuser
    {
        public string Username { get; set; }
        public string Password { get; set; }

        public localuser(string Username, string Password)
        {
            this.Username = Username;
            this.Password = Password;
        }
    }

    [Serializable]
    public class ObjectToSerialize
    {
        public localuser Luser { get; set; }
    }

    /// <summary>Writes and reads an ObjectToSerialize as a binary file.</summary>
    public class Serializer
    {
        public void SerializeObject(string filename, ObjectToSerialize objectToSerialize)
        {
            using (Stream stream = File.Open(filename, FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, objectToSerialize);
            }
        }

        public ObjectToSerialize DeSerializeObject(string filename)
        {
            using (Stream stream = File.Open(filename, FileMode.Open))
            {
                return (ObjectToSerialize)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
