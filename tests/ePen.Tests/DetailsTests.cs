/*
 * Checks that personal, bank and identity details each round-trip through their own service for
 * VAL003, whose forced-detail flags start set, and that saving clears the matching flag. Each flag
 * is read from a fresh GetValuatorAsync call, because the ValuatorModel kept by SignInAsync is a
 * snapshot taken before the save.
 */
using System.Threading.Tasks;
using ePen.Models;
using ePen.Services;
using Xunit;

namespace ePen.Tests
{
    public class DetailsTests
    {
        [Fact]
        public async Task PersonalDetails_AreSavedAndReadBack()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL003", "pass003");
            var service = api.Resolve<IValuatorPersonalService>();

            // Only some personal fields are filled, and the assertions read back just the name and
            // the mobile number.
            await service.SaveValuatorPersonalDetailsAsync(new ValuatorPersonalModel { ValuatorCode = "VAL003", FullName = "Meera Das", MobileNo = "9988776655", EmailId = "meera@example.org" });
            var detail = await service.GetValuatorPersonalDetailsAsync("VAL003");

            Assert.Equal("Meera Das", detail.FullName);
            Assert.Equal("9988776655", detail.MobileNo);
            Assert.False((await api.Resolve<IValuatorService>().GetValuatorAsync("VAL003")).ShouldCollectPersonalDetails);
        }

        [Fact]
        public async Task BankDetails_AreSavedAndReadBack()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL003", "pass003");
            var service = api.Resolve<IValuatorBankService>();
            // Before any save, the bank service returns null rather than an empty model or an
            // error.
            Assert.Null(await service.GetValuatorBankDetailsAsync("VAL003"));

            await service.SaveValuatorBankDetailsAsync(new ValuatorBankModel { ValuatorCode = "VAL003", AccountNo = "001122334455", BankName = "State Bank", BranchName = "Main Road", IFSCCode = "SBIN0000123", AccountType = AccountTypes.SavingsAccount });
            var detail = await service.GetValuatorBankDetailsAsync("VAL003");

            Assert.Equal("001122334455", detail.AccountNo);
            Assert.Equal(AccountTypes.SavingsAccount, detail.AccountType);
            Assert.False((await api.Resolve<IValuatorService>().GetValuatorAsync("VAL003")).ShouldCollectBankDetails);
        }

        [Fact]
        public async Task IdentityDetails_AreSavedAndReadBack()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL003", "pass003");
            var service = api.Resolve<IValuatorIdentityService>();

            // The identity number is compared as the exact string sent, dashes included.
            await service.SaveValuatorIdentityAsync(new ValuatorIdentityModel { ValuatorCode = "VAL003", IdentityType = IdentityTypes.DrivingLicense, IdentityNo = "DL-0420110012345" });
            var detail = await service.GetValuatorIdentityDetailsAsync("VAL003");

            Assert.Equal(IdentityTypes.DrivingLicense, detail.IdentityType);
            Assert.Equal("DL-0420110012345", detail.IdentityNo);
            Assert.False((await api.Resolve<IValuatorService>().GetValuatorAsync("VAL003")).ShouldCollectIdentityDetails);
        }
    }
}
