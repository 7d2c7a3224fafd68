using System.Configuration;
using System.Linq;
using WebCore.ServerAction;
using WebCore.WebParams;
using Xunit;

namespace CallScript.Tests
{
    public class ActionControllerTests
    {
        private static readonly string Connection = ConfigurationManager.ConnectionStrings["ServerAction"].ConnectionString;

        [Fact]
        public void LoadsTheSeededActions()
        {
            var actions = new ActionController(Connection);
            Assert.Equal("udp_account_validate", actions["udp_account_validate"].Content.CommandText);
        }

        [Fact]
        public void ExecutesValidate()
        {
            var r = new ActionController(Connection).Execute(new RequestParams { Name = "udp_account_validate", ActionParams = new[] { new BaseParameter("username", "admin"), new BaseParameter("password", "admin123") } });
            Assert.Null(r.ErrorMessage);
        }
    }
}
