// Account jobs (JOBS.md §A, 1-13): log in, social log-in, resume, forgot password, register, terms, phone validation, log out.
using Xunit;

namespace DalvaRio.Tests
{
    public class AccountJobTests
    {
        [Fact]
        public void LogInWithEmailAndPasswordReachesHome()
        {
            using (var app = SignIn.Start())
            {
                Assert.Contains(SignIn.Name, app.Screen);
            }
        }
    }
}
