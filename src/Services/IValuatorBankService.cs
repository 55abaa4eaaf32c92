/*
 * Saves a valuator's bank details and reads them back by valuator code.
 */
using ePen.Models;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IValuatorBankService
    {
        Task<int> SaveValuatorBankDetailsAsync(ValuatorBankModel bankDetails);
        Task<ValuatorBankModel> GetValuatorBankDetailsAsync(string valuatorCode);
    }
}
