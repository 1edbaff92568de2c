using Xunit;

namespace CyvoNor.Tests
{
    public class LoginTests : DeviceTest
    {
        [Fact]
        public void ReporterLogsInToHome()
        {
            string screen = LogIn("reporter@cyvonor.example", "rep123");
            Assert.Contains("== HomeActivity \"Home\"", screen);
        }
    }
}
