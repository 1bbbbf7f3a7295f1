// Stands in for Assemblies.Ftp's user store (the embedded FTP server library, not in the repo or on NuGet):
// the FTP accounts, their passwords and starting folders, which FtpServer checks logins against.
using System.Collections.Generic;

namespace Assemblies.Ftp
{
    public class UserData
    {
        private static readonly UserData instance = new UserData();
        private readonly Dictionary<string, string[]> users = new Dictionary<string, string[]>();

        public static UserData Get() { return instance; }

        public bool HasUser(string user) { lock (users) return users.ContainsKey(user); }

        public void AddUser(string user) { lock (users) users[user] = new[] { string.Empty, string.Empty }; }

        public void SetUserPassword(string user, string password) { lock (users) users[user][0] = password; }

        public void SetUserStartingDirectory(string user, string directory) { lock (users) users[user][1] = directory; }

        internal bool CheckPassword(string user, string password)
        {
            lock (users) return users.TryGetValue(user, out var u) && u[0] == password;
        }

        internal string GetUserStartingDirectory(string user)
        {
            lock (users) return users.TryGetValue(user, out var u) ? u[1] : null;
        }
    }
}
