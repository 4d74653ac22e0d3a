// The program starts: the Android head launches the Forms app on the Android stand-in and LoginPage is on the screen.
using Xunit;

namespace DalvaRio.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginPage()
        {
            using (var app = AppHarness.Start())
            {
                var screen = app.Screen;
                Assert.Contains("=== LoginPage \"Login\" ===", screen);
                Assert.Contains("[E-mail]", screen);
                Assert.Contains("[Senha]", screen);
                Assert.Contains("(Entrar)", screen);
                Assert.Contains("<Criar Conta>", screen);
                Assert.Contains("<TapGoogleLogin>", screen);
                Assert.Contains("<TapFacebookLogin>", screen);
            }
        }
    }
}
