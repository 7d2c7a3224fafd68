using CallScript.BL.Account;
using WebCore.WebParams;
using Xunit;

namespace CallScript.Tests
{
    public class SignInTests
    {
        [Fact]
        public void AdministratorSignsIn()
        {
            var response = Controller.ValidateUser(new Model { Name = "admin", Password = "admin123" });
            Assert.Null(response.ErrorMessage);
            Assert.Equal("Administrátor", response.GetTable(0).Rows[0][0]);
        }
    }
}
