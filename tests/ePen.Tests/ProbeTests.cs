using Autofac;
using ePen.Helpers;
using ePen.Services;
using Xunit;

namespace ePen.Tests
{
    public class ProbeTests
    {
        [Fact]
        public void Probe()
        {
            Globals.APIPath = "http://127.0.0.1:1";
            Bootstrapper.Run();
            var s = Bootstrapper.Container.Resolve<IValuatorService>();
            Assert.NotNull(s);
        }
    }
}
