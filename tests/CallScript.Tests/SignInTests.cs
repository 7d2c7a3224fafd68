/*
 * Sign-in tests that go through the client-side Account controller and ServiceBridge, which call
 * the service over WCF the same way the login dialog does. The tests take generated passwords from
 * the mail outbox rather than from the calls that create them. LastMailedPassword therefore has to
 * run right after the action that queued the mail. The assembly-wide switch that turns off
 * parallel tests keeps another test from queuing a newer mail in between.
 */
using System;
using System.Data;
using System.ServiceModel;
using WebCore;
using WebCore.DataProvider;
using WebCore.Utils;
using WebCore.WebParams;
using Xunit;
using Account = CallScript.BL.Account;

namespace CallScript.Tests
{
    /// <summary>
    /// Through the client's controllers, over WCF to the service, as Login calls them.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// The newest generated password in the mail outbox.
        /// </summary>
        internal static string LastMailedPassword()
        {
            // Ordering by id descending picks the newest queued mail.
            var mail = new MSSQL().CallServer(ActionControllerTests.Connection, "select body from mail_outbox order by id desc limit 1", CommandType.Text, ResponseTypes.Data);
            string body = mail.GetTable().ScalarValue();
            // Takes the text after the last space, so the password must be the final word of the
            // body. If the body has no space, LastIndexOf gives -1 and Substring starts at 0,
            // returning the whole body.
            return body.Substring(body.LastIndexOf(' ') + 1);
        }

        [Fact]
        public void AdministratorSignsIn()
        {
            var response = Account.Controller.ValidateUser(new Account.Model { Name = "admin", Password = "admin123" });
            Assert.False(ResponseData.HasError(response));
            // The first table holds the signed-in user. Column 0 is the account name, and
            // ScalarValue<int>(0, 0, 1) reads row 0, column 1 with 0 as the default, which should
            // match the Role_id the account was made with.
            Assert.Equal("Administrátor", response.GetTable(0).ScalarValue(0, 0));
            Assert.Equal(1, response.GetTable(0).ScalarValue<int>(0, 0, 1));
        }

        [Fact]
        public void WrongPasswordGivesTheServersMessage()
        {
            var response = Account.Controller.ValidateUser(new Account.Model { Name = "admin", Password = "nothing" });
            Assert.Contains("Neplatné přihlašovací jméno nebo heslo.", response.ErrorMessage);
            Assert.DoesNotContain("Změnit heslo", response.ErrorMessage);
        }

        [Fact]
        public void GeneratedPasswordMustBeChanged()
        {
            // Sets the current user in this class, as CallScriptTests does in its constructor.
            View.MainForm.CurrentUser = new Account.Model { Name = "admin" };
            new Account.Controller().SaveAccount(new Account.Model { Name = "operator@test", AccountName = "Operátor", Role_id = 2 }, "admin");
            string generated = LastMailedPassword();

            var first = Account.Controller.ValidateUser(new Account.Model { Name = "operator@test", Password = generated });
            Assert.Contains("Změnit heslo", first.ErrorMessage);
            // A too-short new password and a wrong old password each throw. The arguments are the
            // account name, the new password and then the old password.
            Assert.Throws<Exception>(() => Account.Controller.ChangePassword("operator@test", "short", generated));
            Assert.Throws<Exception>(() => Account.Controller.ChangePassword("operator@test", "newpass1", "wrong"));
            Account.Controller.ChangePassword("operator@test", "newpass1", generated);

            var second = Account.Controller.ValidateUser(new Account.Model { Name = "operator@test", Password = "newpass1" });
            Assert.False(ResponseData.HasError(second));
            // Column 1 of the user row now holds 2, the Role_id the operator account was created
            // with.
            Assert.Equal(2, second.GetTable(0).ScalarValue<int>(0, 0, 1));
        }

        [Fact]
        public void UnknownActionFails()
        {
            // An unknown action name reaches the caller as a FaultException or a subclass of it,
            // which is why ThrowsAny is used; it does not come back as an error response.
            Assert.ThrowsAny<FaultException>(() => BL.ServiceBridge.CallService("udp_nothing"));
        }
    }
}
