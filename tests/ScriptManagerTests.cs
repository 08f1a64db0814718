using System;
using System.Linq;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.CustomEntities;
using ALLAVEL.MSWordProcessor;
using DevExpress.XtraEditors;
using Xunit;

namespace ElviVel.Tests
{
    public class ScriptManagerTests
    {
        private static string H(int id) => ResourceTable.hh(id);

        private sealed class Fixture : IDisposable
        {
            public readonly Host Host = new Host();
            public readonly ScriptManager Scripts = new ScriptManager();
            public readonly Form Form = new Form();
            public readonly CustomSubEntity Record;

            public Fixture()
            {
                var table = Host.Framework.CustomEntities.AddTable("Loans");
                Record = Host.Framework.CustomEntities.GetSubEntityManager<CustomSubEntity>(table).CreateCustomEntity();
                Record.Update();
            }

            public ActFramework Framework => Host.Framework;

            public Fixture With(string name, object value)
            {
                var panel = new Panel();
                panel.Controls.Add(new BaseEdit { Name = name, EditValue = value });
                Form.Controls.Add(panel);
                return this;
            }

            public object this[string name] => ((BaseEdit)Form.Controls.Find(name, true).Single()).EditValue;

            public object Run(string method, params object[] args) => Private.Call(Scripts, method, args);

            public void Dispose()
            {
                Form.Dispose();
                Host.Dispose();
            }
        }

        [Fact]
        public void EveryEntryPointStopsAtTheRefusedLicence()
        {
            using (var f = new Fixture())
            {
                f.With("Qualifier_Housing\n(Monthly)", 1200m).With("Qualifier_Other\n(Monthly)", 300m).With(H(262), 150m).With("Qualifier_Debt_(Monthly)", null)
                 .With(H(2214), 300).With(H(672), 1000m).With(H(4390), null).With(H(4068), null).With(H(4006), "10").With(H(4036), "4");
                var framework = f.Framework;
                int before = f.Form.Controls.Count;

                var shown = Dialogs.Answer(() =>
                {
                    Assert.Null(f.Scripts.OnMortgageFieldChange(H(2274), framework, "Loans", f.Record, f.Form));
                    Assert.Null(f.Scripts.OnQualifierFieldChange(H(96), framework, "Loans", f.Record, f.Form));
                    Assert.Null(f.Scripts.OnPropertyFieldChange("other", framework, "Loans", f.Record, f.Form));
                    Assert.Null(f.Scripts.CalculateCanadianLoan(framework, "Loans", f.Record, f.Form));
                    Assert.Null(f.Scripts.CalculateUSALoan(framework, "Loans", f.Record, f.Form));
                    Assert.Null(f.Scripts.CalculateCanadianMortgage(framework, "Loans", f.Record, f.Form));
                    Assert.Null(f.Scripts.CalculateUSAMortgage(framework, "Loans", f.Record, f.Form));
                    f.Scripts.AddLoanButtons(f.Form.Controls, 400);
                    f.Scripts.AddMortgageButtons(f.Form.Controls, 400);
                }, DialogResult.Yes, DialogResult.Yes, DialogResult.Yes, DialogResult.Yes);

                Assert.Empty(shown);
                Assert.Null(f[H(4390)]);
                Assert.Null(f["Qualifier_Debt_(Monthly)"]);
                Assert.Null(f[H(4068)]);
                Assert.Equal(before, f.Form.Controls.Count);
            }
        }

        [Fact]
        public void QualifierTotalDebtIsTheSumOfTheThreeDebts()
        {
            using (var f = new Fixture())
            {
                f.With("Qualifier_Housing\n(Monthly)", 1200m).With("Qualifier_Other\n(Monthly)", "300").With(H(262), 150m).With("Qualifier_Debt_(Monthly)", null);

                f.Run("UpdateQualifierTotalDebt", f.Record, null, f.Form);

                Assert.Equal(1650m, f["Qualifier_Debt_(Monthly)"]);
            }
        }

        [Fact]
        public void TotalPaymentsIsCountTimesPayment()
        {
            using (var f = new Fixture())
            {
                f.With(H(2214), "300").With(H(672), 1000.50m).With(H(4390), null);

                f.Run("UpdateTotalPayments", f.Record, null, f.Form);

                Assert.Equal(decimal.Parse((300 * 1000.50m).ToString(H(4084))), f[H(4390)]);
            }
        }

        [Fact]
        public void MaturityDateFallsOnTheTermsAnniversaryAndLogsANonWholeTerm()
        {
            using (var f = new Fixture())
            {
                f.With(H(1706), "5").With(H(4150), new DateTime(2024, 1, 1)).With(H(4178), null);
                var args = new object[] { f.Record, null, f.Form };

                f.Run("UpdateMaturityDate", args);
                Assert.Equal(new DateTime(2029, 1, 1), f[H(4178)]);

                ((BaseEdit)f.Form.Controls.Find(H(1706), true)[0]).EditValue = "2.5";
                f.Run("UpdateMaturityDate", args);
                Assert.Equal(new DateTime(2029, 1, 1), f[H(4178)]);
            }
        }

        [Fact]
        public void LoanBalanceDropsTheCents()
        {
            using (var f = new Fixture())
            {
                f.With(H(262), 1000.75m).With(H(2376), 200m).With(H(2240), null);

                f.Run("UpdateLoanBalance", f.Framework, null, f.Record, f.Form);

                Assert.Equal(800, f[H(2240)]);
            }
        }

        [Fact]
        public void PropertyDifferenceSubtractsTheSecondValueAndTreatsEmptyAsZero()
        {
            using (var f = new Fixture())
            {
                f.With(H(4006), "250.5").With(H(4036), "").With(H(4068), null);

                f.Run("UpdatePropertyDifference", f.Record, null, f.Form);

                Assert.Equal(decimal.Parse(250.5m.ToString(H(4084))), f[H(4068)]);
            }
        }

        [Fact]
        public void UserContactIsWrittenOnlyWhenTheBoxIsChecked()
        {
            using (var f = new Fixture())
            {
                f.With(H(2376), false).With(H(4278), "kept");
                f.Run("UpdateUserContact", f.Framework, null, f.Record, f.Form);
                Assert.Equal("kept", f[H(4278)]);

                ((BaseEdit)f.Form.Controls.Find(H(2376), true)[0]).EditValue = true;
                f.Run("UpdateUserContact", f.Framework, null, f.Record, f.Form);

                Assert.Equal("Ada Admin", f[H(4278)]);
            }
        }

        [Fact]
        public void ContactAddressIsFilledOrClearedAfterYesAndWarnsWithoutAContact()
        {
            using (var f = new Fixture())
            {
                int[] sources = { 3202, 3224, 3318, 3368, 3424, 3474 };
                int[] targets = { 3246, 3288, 3330, 3388, 3442 };
                Contact contact = f.Host.NewContact("Carl", "Client");
                foreach (int id in sources)
                    f.Framework.Contacts.AddField(H(id), "CONTACT.F" + id).SetValue(contact, "v" + id);
                foreach (int id in targets)
                    f.With(H(id), "old");
                f.With(H(2920), H(2970));
                var args = new object[] { f.Record, null, f.Framework, f.Form };

                var warned = Dialogs.Answer(() => f.Run("FillContactAddress", args), DialogResult.OK);
                Assert.Single(warned);
                Assert.Equal("old", f[H(3246)]);

                f.Record.SetContacts(new ContactList { contact });
                Dialogs.Answer(() => f.Run("FillContactAddress", args), DialogResult.No);
                Assert.Equal("old", f[H(3246)]);
                Dialogs.Answer(() => f.Run("FillContactAddress", args), DialogResult.Yes);
                Assert.Equal("v3202" + H(3282) + "v3224", f[H(3246)]);
                Assert.Equal(new object[] { "v3318", "v3368", "v3424", "v3474" }, targets.Skip(1).Select(id => f[H(id)]));

                ((BaseEdit)f.Form.Controls.Find(H(2920), true)[0]).EditValue = "no";
                Dialogs.Answer(() => f.Run("FillContactAddress", args), DialogResult.Yes);
                Assert.All(targets, id => Assert.Equal("", f[H(id)]));
            }
        }

        [Fact]
        public void FrequencyTextMapsToPaymentsPerYear()
        {
            var expected = new[] { (708, 1), (728, 12), (746, 26), (768, 6), (792, 4), (814, 24), (842, 52), (0, 0) };
            foreach (var (id, periods) in expected)
                Assert.Equal(periods, Private.Call(new ScriptManager(), "GetPeriodsPerYear", id == 0 ? "fortnightly" : H(id)));
        }

        [Fact]
        public void MissingControlIsReportedAndReadsAsTheDefault()
        {
            using (var f = new Fixture())
            {
                object value = null;

                var shown = Dialogs.Answer(() => value = Private.Call(f.Scripts, "GetString", "Nowhere", f.Form), DialogResult.OK);

                Assert.Equal("", value);
                Assert.Contains(H(3930) + "Nowhere" + H(3996), shown.Single());
            }
        }

        [Fact]
        public void UpdateFieldSkipsAUserControl()
        {
            using (var f = new Fixture())
            {
                f.Form.Controls.Add(new XtraUserControl { Name = "Panel" });
                f.Form.Controls.Add(new Label { Name = "Caption" });

                f.Run("UpdateField", "Panel", 5m, f.Form);
                Assert.Throws<InvalidCastException>(() => f.Run("UpdateField", "Caption", 5m, f.Form));
            }
        }
    }

    public class WordManagerTests
    {
        [Fact]
        public void EveryMethodStopsAtTheRefusedLicence()
        {
            string template = System.IO.Path.GetTempFileName();
            using (var word = new WordManager())
            {
                Assert.Null(word.CreateMailItemFromTemplate(template));
                Assert.Null(word.GetMailItemFromDoc(template));
                word.CreateDocumentFromExistingFile(template);
            }
            System.IO.File.Delete(template);
        }
    }
}
