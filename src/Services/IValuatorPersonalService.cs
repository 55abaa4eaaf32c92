/*
 * Saves a valuator's personal details and reads them back by valuator code.
 */
using ePen.Models;
using System.Threading.Tasks;

namespace ePen.Services
{
    public interface IValuatorPersonalService
    {
        Task<int> SaveValuatorPersonalDetailsAsync(ValuatorPersonalModel personalDetails);
        Task<ValuatorPersonalModel> GetValuatorPersonalDetailsAsync(string valuatorCode);
    }
}
