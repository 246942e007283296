/*
 * Holds five database connection settings, server, database, user, password and port, each as a
 * raw byte array.
 */
using System.Security.Cryptography;

namespace ElvoTor.Managers.Database.DataModel
{
    public class DatabaseConnectionFileData
    {
        public byte[] ServerName;
        public byte[] DatabaseName;
        public byte[] Username;
        public byte[] Password;
        public byte[] Port;
    }
}
