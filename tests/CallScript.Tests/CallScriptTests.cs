/*
 * Integration tests for the business-layer controllers that the main form and its dialogs use:
 * code lists, saving form data, choosing the script text and product for a reason and two
 * diseases, and managing accounts and help texts. xUnit builds a new instance for each test, so
 * the constructor sets View.MainForm.CurrentUser before every test. Saved form data and help texts
 * are expected to record that user's name as their creator. Results are read back through new
 * controller instances or direct SQL, so the tests see what reached the database rather than what
 * stayed in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebCore;
using WebCore.DataProvider;
using WebCore.Utils;
using WebCore.WebParams;
using Xunit;
using Account = CallScript.BL.Account;

namespace CallScript.Tests
{
    /// <summary>
    /// The controllers as MainForm and its dialogs join them.
    /// </summary>
    public class CallScriptTests
    {
        /// <summary>
        /// Runs before each test, because xUnit creates one class instance per test.
        /// </summary>
        public CallScriptTests()
        {
            View.MainForm.CurrentUser = new Account.Model { Name = "admin", AccountName = "Administrátor", Role_id = 1 };
        }

        [Fact]
        public void CodeListWithANarrowedFieldList()
        {
            // The second argument narrows the query to id and item_name. The test expects the
            // fields that were not selected to read as active, not default and created today.
            var diseases = new BL.Cost.Controller("disease", "id, item_name").List;
            Assert.Equal(new[] { "Žádné", "Cukrovka", "Vysoký tlak", "Alergie" }, diseases.Select(x => x.Name));
            Assert.All(diseases, x => Assert.True(x.IsActive && !x.IsDefault && x.CreatedAt == DateTime.Today));

            // A null field list selects all columns, the third argument filters and the fourth
            // sorts. Only Cukrovka starts with C, so Single gets the row with id 32 and its stored
            // creator.
            var full = new BL.Cost.Controller("disease", null, "item_name like 'C%'", "id desc").List.Single();
            Assert.Equal(32, full.Id);
            Assert.Equal("system", full.CreatedBy);
            // An empty table name throws ArgumentNullException from the constructor.
            Assert.Throws<ArgumentNullException>(() => new BL.Cost.Controller(""));
        }

        [Fact]
        public void SavedFormIsStored()
        {
            // The collection initializer adds to the model's existing Disease list. The saved
            // column holds that list as XML, which the check below deserializes.
            var model = new BL.FormData.Model { Firstname = "Petr", Surname = "Saved", Gender = 0, Age = 40, WorkDifficult = 12, Reason = 21, Disease = { "Cukrovka", "Žádné" } };
            Assert.False(ResponseData.HasError(BL.FormData.Controller.SaveData(model)));

            // Ordering by id descending returns the row just saved; the columns are read by
            // position as age, disease and created_by.
            var row = new MSSQL().CallServer(ActionControllerTests.Connection, "select age, disease, created_by from form_data order by id desc limit 1", CommandType.Text, ResponseTypes.Data).GetTable();
            Assert.Equal(40, row.ScalarValue<int>(0));
            Assert.Equal(new List<string> { "Cukrovka", "Žádné" }, ClassSerializer.Xml2Object<List<string>>(row.ScalarValue(0, 1)));
            Assert.Equal("admin", row.ScalarValue(0, 2));

            // A model with no first name comes back as an error response, not as an exception.
            Assert.True(ResponseData.HasError(BL.FormData.Controller.SaveData(new BL.FormData.Model { Surname = "No first name" })));
        }

        [Fact]
        public void ScriptFitsTheReasonAndDiseases()
        {
            var flow = new BL.ProcessFlow.Controller();
            // Help texts are keyed by a reason id and two disease ids. The same three ids pick the
            // flow row, whose Product value indexes the product list.
            var text = flow.Helptext.List.Single(x => x.ReasonId == 21 && x.DiseaseId == 32 && x.Disease2Id == 31);
            Assert.Equal("Nabídněte konzultaci a dietní plán.", text.Message);
            var product = flow.Product[flow.List.Single(x => x.D1 == 21 && x.D2 == 32 && x.D3 == 31).Product];
            Assert.Equal("Cvičení s fyzioterapeutem a dietní poradenství.", product.ProductText);

            // GetName turns a first name into the form the test expects for the given gender
            // value. Jana with gender 0 has no such form and throws InvalidOperationException.
            Assert.Equal("Petře", flow.Helptext.GetName("Petr", 0));
            Assert.Equal("Jano", flow.Helptext.GetName("Jana", 1));
            Assert.Throws<InvalidOperationException>(() => flow.Helptext.GetName("Jana", 0));
        }

        [Fact]
        public void AccountsAreAddedResetAndDeleted()
        {
            var accounts = new Account.Controller();
            // The second argument is the creator's name. Saving the same account name a second
            // time throws.
            accounts.SaveAccount(new Account.Model { Name = "clerk@test", AccountName = "Úředník", Role_id = 2 }, "admin");
            Assert.Throws<Exception>(() => accounts.SaveAccount(new Account.Model { Name = "clerk@test", AccountName = "Again", Role_id = 2 }, "admin"));

            var added = new Account.Controller().List.Single(x => x.Name == "clerk@test");
            Assert.Equal("Úředník", added.AccountName);
            Assert.Equal("admin", added.CreatedBy);
            Assert.True(added.IsActive);

            // ResetPassword queues a mail with a new password, which LastMailedPassword reads
            // back. Signing in with that password returns the message containing Změnit heslo
            // instead of success, and resetting an unknown account throws.
            Account.Controller.ResetPassword("clerk@test", "admin");
            var reset = Account.Controller.ValidateUser(new Account.Model { Name = "clerk@test", Password = SignInTests.LastMailedPassword() });
            Assert.Contains("Změnit heslo", reset.ErrorMessage);
            Assert.Throws<Exception>(() => Account.Controller.ResetPassword("nobody@test", "admin"));

            // Deletes by the database id read back above, not by name.
            accounts.DeleteAccount(added.Id);
            Assert.DoesNotContain("clerk@test", new Account.Controller().List.Select(x => x.Name));
        }

        [Fact]
        public void HelpTextsAreAddedChangedAndDeleted()
        {
            var texts = new BL.Helptext.Controller();
            texts.Add(new BL.Helptext.Model { Name = "test_text", Message = "First", ReasonId = 23, DiseaseId = 34, Disease2Id = 31 });
            // Save(0) writes the model added above as a new row and returns its id. Save with an
            // existing id returns that same id.
            int id = texts.Save(0);
            Assert.True(id > 0);

            // A fresh controller reloads from the database, so the edit is made on the stored row.
            // The later controller then sees only what Save wrote.
            texts = new BL.Helptext.Controller();
            texts[id].Message = "Second";
            Assert.Equal(id, texts.Save(id));
            var changed = new BL.Helptext.Controller()[id];
            Assert.Equal("Second", changed.Message);
            Assert.Equal(34, changed.DiseaseId);
            Assert.Equal("admin", changed.CreatedBy);

            texts.Delete(id);
            Assert.DoesNotContain(id, new BL.Helptext.Controller().List.Select(x => x.Id));
        }
    }
}
