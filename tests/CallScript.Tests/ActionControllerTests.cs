/*
 * Integration tests that run ActionController against the database named by the ServerAction
 * connection string. They cover loading stored action definitions, executing them by name with
 * parameters, saving new definitions, and returning SQL errors. Execute builds its own controller
 * for every call. So a definition saved through one controller is found later only through what
 * SaveData stores beyond that instance. The tests depend on seeded rows such as the admin account,
 * the product table and the help texts, and the delete step removes the row that the save step
 * created.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using WebCore;
using WebCore.DataProvider;
using WebCore.ServerAction;
using WebCore.Utils;
using WebCore.WebParams;
using Xunit;

namespace CallScript.Tests
{
    public class ActionControllerTests
    {
        /// <summary>
        /// Read once from the application config and reused by the other test classes for direct
        /// SQL checks. A missing ServerAction entry makes this static initializer throw, which
        /// fails every test that touches it.
        /// </summary>
        internal static readonly string Connection = ConfigurationManager.ConnectionStrings["ServerAction"].ConnectionString;

        /// <summary>
        /// Runs one named action through a new controller, with the parameters wrapped in
        /// RequestParams. Because of params, a test can pass no parameters at all, as test_products
        /// does.
        /// </summary>
        private static ResponseData Execute(string name, params BaseParameter[] par)
        {
            return new ActionController(Connection).Execute(new RequestParams { Name = name, ActionParams = par });
        }

        [Fact]
        public void LoadsTheSeededActions()
        {
            var actions = new ActionController(Connection);
            // The indexer finds the loaded definition by action name, and its Content carries the
            // request and response types read from storage.
            Assert.Equal(ResponseTypes.Retval, actions["udp_helptext_save"].Content.ResponseType);
            Assert.Equal(RequestTypes.SPR, actions["udp_product"].Content.RequestType);
        }

        [Fact]
        public void ExecutesWithDataRetvalAndNoneAnswers()
        {
            // The three answer kinds in turn. Data gives a table whose scalar is the account name,
            // Retval gives the new id, and None leaves Data null.
            var data = Execute("udp_account_validate", new BaseParameter("username", "admin"), new BaseParameter("password", "admin123"));
            Assert.Null(data.ErrorMessage);
            Assert.Equal("Administrátor", data.GetTable().ScalarValue());

            // Id 0 asks for a new row. The procedure's return value is expected to be the new
            // positive id, which the delete below then uses.
            var saved = Execute("udp_helptext_save", new BaseParameter("id", 0), new BaseParameter("msg_identify", "action_test"), new BaseParameter("username", "test"));
            Assert.Null(saved.ErrorMessage);
            int id = saved.ReturnValue.ToInt();
            Assert.True(id > 0);

            var deleted = Execute("udp_helptext_delete", new BaseParameter("id", id));
            Assert.Null(deleted.ErrorMessage);
            Assert.Null(deleted.Data);
            // Reads the table with plain SQL through MSSQL, so the check does not depend on the
            // controller under test.
            var left = new MSSQL().CallServer(Connection, "select msg_identify from helptext", CommandType.Text, ResponseTypes.Data);
            Assert.DoesNotContain("action_test", left.GetRows().Select(x => x.Field<string>(0)));
        }

        [Fact]
        public void SavesADefinitionThatThenRuns()
        {
            // Only CommandText and ResponseType are set, so RequestType keeps its default here;
            // the second model sets SQL explicitly.
            var model = new ActionModel { Name = "test_products", Description = null };
            model.Content.CommandText = "udp_product";
            model.Content.ResponseType = ResponseTypes.Data;
            var actions = new ActionController(Connection);
            actions.SaveData(model);

            // Assert.Same shows that SaveData puts this very instance into the controller's list,
            // not a copy.
            Assert.Same(model, actions["test_products"]);
            var response = Execute("test_products");
            Assert.Null(response.ErrorMessage);
            Assert.Contains("Vitalita", response.GetRows().Select(x => x.Field<string>("product")));

            var text = new ActionModel { Name = "test_first_products", Description = "test" };
            text.Content.RequestType = RequestTypes.SQL;
            text.Content.CommandText = "select product from product where id < 3 order by id";
            actions.SaveData(text);
            var first = Execute("test_first_products");
            Assert.Equal(new[] { "Záda Plus", "Záda Dia" }, first.GetRows().Select(x => x.Field<string>("product")));
            // A model with no name is rejected. Assert.Throws needs exactly Exception, not a
            // subclass of it.
            Assert.Throws<Exception>(() => actions.SaveData(new ActionModel()));
        }

        [Fact]
        public void AnSqlErrorComesBackWithItsNumber()
        {
            var response = Execute("udp_account_validate", new BaseParameter("username", "admin"), new BaseParameter("password", "wrong"));
            Assert.Contains("Neplatné přihlašovací jméno nebo heslo.", response.ErrorMessage);
            // A failed call is expected to carry the SQL error number in ReturnValue next to the
            // message, and HasError must report the response as failed.
            Assert.Equal(50000, response.ReturnValue);
            Assert.True(ResponseData.HasError(response));
        }
    }
}
