/*
 * Saves a valuator's identity details and reads them back by valuator code.
 */
using ePen.Models;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IValuatorIdentityService
    {
        Task<int> SaveValuatorIdentityAsync(ValuatorIdentityModel identityDetails);
        Task<ValuatorIdentityModel> GetValuatorIdentityDetailsAsync(string valuatorCode);
    }
}
