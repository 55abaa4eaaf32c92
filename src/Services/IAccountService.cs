/*
 * Async login that returns an APIResponseToken, and a password change that reports success as a
 * bool.
 */
using ePen.Models;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IAccountService
    {
        Task<APIResponseToken> LoginAsync(string valuatorCode, string password);
        Task<bool> ChangePasswordAsync(string valuatorCode, string password, string newPassword);
    }
}
