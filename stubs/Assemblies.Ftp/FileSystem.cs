// Stands in for Assemblies.Ftp.FileSystem (the embedded FTP server's file-system layer): each logged-in user
// sees the local folder set as its starting directory in UserData, served by FubarDev's .NET file system.
using System.IO;
using System.Security.Claims;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace Assemblies.Ftp.FileSystem
{
    public interface IFileSystemClassFactory
    {
        void Configure(IFtpServerBuilder builder);
    }

    public class StandardFileSystemClassFactory : IFileSystemClassFactory
    {
        public void Configure(IFtpServerBuilder builder)
        {
            builder.Services.AddSingleton<FubarDev.FtpServer.FileSystem.IFileSystemClassFactory, UserFileSystems>();
            builder.Services.AddSingleton<IMembershipProvider, UserDataMembership>();
        }

        private class UserDataMembership : IMembershipProvider
        {
            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                return Task.FromResult(UserData.Get().CheckPassword(username, password)
                    ? new MemberValidationResult(MemberValidationStatus.AuthenticatedUser,
                        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, username) }, "UserData")))
                    : new MemberValidationResult(MemberValidationStatus.InvalidLogin));
            }
        }

        /// <summary>The user's starting directory (relative to the working directory) is its FTP root.</summary>
        private class UserFileSystems : FubarDev.FtpServer.FileSystem.IFileSystemClassFactory
        {
            public Task<IUnixFileSystem> Create(IAccountInformation accountInformation)
            {
                string root = Path.GetFullPath(UserData.Get().GetUserStartingDirectory(accountInformation.FtpUser.Identity.Name));
                return Task.FromResult<IUnixFileSystem>(new DotNetFileSystem(root, false));
            }
        }
    }
}
