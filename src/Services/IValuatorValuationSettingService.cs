/*
 * Saves one valuator's valuation setting and returns an int result.
 */
using ePen.Models;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IValuatorValuationSettingService
    {
        Task<int> SaveAsync(ValuatorValuationSettingModel setting);
    }
}
