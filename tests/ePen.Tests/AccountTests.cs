/*
 * Drives the account and valuator services against a freshly started local API to check sign-in,
 * token handling, valuator statuses, password change and the return to Active on close. Each test
 * starts its own server and container through TestApi. The services find the server through the
 * static Globals that TestApi fills, and the sign-in token also lives in Globals, so every test
 * signs in before calling anything but LoginAsync.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ePen.Models;
using ePen.Models.Enums;
using ePen.Services;
using Xunit;

namespace ePen.Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task SignIn_StoresTheTokenAndReadsTheValuator()
        {
            await using var api = await TestApi.StartAsync();

            var token = await api.Resolve<IAccountService>().LoginAsync("VAL001", "PASS001");
            var valuator = await api.Resolve<IValuatorService>().GetValuatorAsync("VAL001");

            Assert.True(token.IsVerified);
            // LoginAsync itself writes the token to Globals.AuthenticationToken, and the
            // GetValuatorAsync call above only passes the server's token check because of that.
            Assert.Equal(token.JWToken, Globals.AuthenticationToken);
            Assert.Equal("Asha Menon", valuator.PersonalDetail.FullName);
            Assert.Equal(ValuationProcessTypes.Valuation, valuator.CurrentSetting.ValuationType.ProcessType);
        }

        [Fact]
        public async Task SignIn_RefusesAWrongPasswordAndACallWithoutAValidToken()
        {
            await using var api = await TestApi.StartAsync();

            // LoginAsync is called directly, without the upper-casing that SignInAsync does, so
            // the password text goes out exactly as written here.
            var wrongPassword = await Assert.ThrowsAsync<Exception>(() => api.Resolve<IAccountService>().LoginAsync("VAL001", "WRONG"));
            // This token was never issued, so the request is stopped with a 401 before any route
            // runs. The test expects the service to still read the envelope's Message from that
            // 401 body.
            Globals.AuthenticationToken = "expired";
            var noToken = await Assert.ThrowsAsync<Exception>(() => api.Resolve<IValuatorService>().GetValuatorAsync("VAL001"));

            Assert.Equal("Invalid valuator code or password.", wrongPassword.Message);
            Assert.Equal("Sign in first: the request carries no valid token.", noToken.Message);
        }

        [Fact]
        public async Task SignIn_ReadsTheStatusesThatLoginRefuses()
        {
            await using var api = await TestApi.StartAsync();
            var valuators = api.Resolve<IValuatorService>();

            // SignInAsync upper-cases the password, so pass001 goes out as PASS001.
            await api.SignInAsync("VAL001", "pass001");
            await valuators.UpdateValuatorStatusAsync("VAL001", ValuatorStatuses.LoggedIn);

            Assert.Equal(ValuatorStatuses.LoggedIn, (await valuators.GetValuatorAsync("VAL001")).Status);
            // Other valuators' statuses are read while signed in as VAL001, and blocked or deleted
            // ones come back as data, not as errors.
            Assert.Equal(ValuatorStatuses.Blocked, (await valuators.GetValuatorAsync("VAL004")).Status);
            Assert.Equal(ValuatorStatuses.Deleted, (await valuators.GetValuatorAsync("VAL005")).Status);
            // An unknown valuator code gives null rather than an exception.
            Assert.Null(await valuators.GetValuatorAsync("NOBODY"));
        }

        [Fact]
        public async Task MainWindow_MarksTheValuatorLoggedInAndReadsTheForcedScreensAndSummary()
        {
            await using var api = await TestApi.StartAsync();
            var valuator = await api.SignInAsync("VAL003", "pass003");
            var valuators = api.Resolve<IValuatorService>();

            // The status update returns a count of affected records, which is one for a single
            // valuator.
            int affected = await valuators.UpdateValuatorStatusAsync(valuator.Code, ValuatorStatuses.LoggedIn);
            var summary = await valuators.GetValuatorValuatedBookletSummaryAsync(valuator.Code);

            Assert.Equal(1, affected);
            // These flags come from the snapshot that SignInAsync kept before any detail was
            // saved, so VAL003 starts with every forced screen due.
            Assert.True(valuator.ShouldChangePassword && valuator.ShouldCollectPersonalDetails && valuator.ShouldCollectIdentityDetails && valuator.ShouldCollectBankDetails);
            Assert.Equal(0, summary.TotalBookletValuated);
            Assert.Equal(0, summary.TotalBookletValuatedToday);
        }

        [Fact]
        public async Task ChangePassword_TheNewPasswordSignsInAndTheOldOneIsRefused()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL003", "pass003");
            var accounts = api.Resolve<IAccountService>();

            // ChangePasswordAsync is handed upper-case passwords directly, to match what
            // SignInAsync sends at sign-in. A wrong current password is refused with the server's
            // message and leaves the old password in force for the next call.
            var wrongCurrent = await Assert.ThrowsAsync<Exception>(() => accounts.ChangePasswordAsync("VAL003", "NOTIT", "NEWPASS"));
            bool changed = await accounts.ChangePasswordAsync("VAL003", "PASS003", "NEWPASS");

            Assert.Equal("The current password is not correct.", wrongCurrent.Message);
            Assert.True(changed);
            // The new password signs in (newpass goes out as NEWPASS) and comes back with
            // ShouldChangePassword cleared, while the old one now throws.
            Assert.False((await api.SignInAsync("VAL003", "newpass")).ShouldChangePassword);
            await Assert.ThrowsAsync<Exception>(() => accounts.LoginAsync("VAL003", "PASS003"));
        }

        [Fact]
        public async Task Close_PutsTheValuatorBackToActive()
        {
            await using var api = await TestApi.StartAsync();
            await api.SignInAsync("VAL001", "pass001");
            var valuators = api.Resolve<IValuatorService>();
            await valuators.UpdateValuatorStatusAsync("VAL001", ValuatorStatuses.LoggedIn);

            // Going back to Active reports one affected record, just as the switch to LoggedIn
            // did.
            int affected = await valuators.UpdateValuatorStatusAsync("VAL001", ValuatorStatuses.Active);
            // Single fails the test unless exactly one count entry is dated today. That entry's
            // logged-out time must not come before its logged-in time after the switch back to
            // Active.
            var today = (await valuators.GetBookletsCountAsync("EX2026", "MATH", "VAL001")).Single(c => c.ValuationDate == DateTime.Today);

            Assert.Equal(1, affected);
            Assert.Equal(ValuatorStatuses.Active, (await valuators.GetValuatorAsync("VAL001")).Status);
            Assert.True(today.LoggedOutTime >= today.LoggedInTime);
        }
    }
}
