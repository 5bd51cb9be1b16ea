namespace Infusion.Tests
{
    using Infusion.ViewModels;
    using Xunit;

    public class StartTests : TestServer
    {
        [Fact]
        public void SigningInWithAUserNameSucceedsAndAsksTheWindowToClose()
        {
            var startup = Create<StartupViewModel>("StartupViewModel");
            bool closed = false;
            startup.CloseRequest += (s, e) => closed = true;

            startup.UserName = "anna";
            startup.LoginCommand.Execute(null);

            Assert.True(startup.LoginSuccess);
            Assert.True(closed);
            Assert.Equal("anna", startup.CurrentUserSession.UserName);
            Assert.True(Server.HoldsCompanyLock("anna"));
        }

        [Fact]
        public void AnEmptyUserNameIsRefusedWithAMessage()
        {
            var startup = Create<StartupViewModel>("StartupViewModel");
            bool closed = false;
            startup.CloseRequest += (s, e) => closed = true;

            startup.UserName = " ";
            startup.LoginCommand.Execute(null);

            Assert.False(startup.LoginSuccess);
            Assert.False(closed);
            Assert.Single(Messages);
        }
    }
}
