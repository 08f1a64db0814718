/*
 * Computes loan and mortgage figures for custom-entity records in the Act framework, and keeps
 * derived fields on their DevExpress editors in step when a field changes. Public handlers and
 * calculators receive the form and read editor values by control name through GetValue and
 * GetString. They compute results and write them back through UpdateField; calculators first show
 * the figures in a Yes/No dialog and write nothing unless the user answers Yes. Writes cascade: a
 * loan result feeds UpdateQualifierTotalDebt and mortgage results feed UpdateTotalPayments, which
 * read the just-written fields back from the form, so they must run after those writes. The only
 * shared state is the logger and the license manager, and every public method except Test returns
 * early when the license is not activated.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cylara.Utilities;
using Shared.Licensing;
using DevExpress.XtraEditors;
using Act.Framework.Contacts;
using Act.Framework;
using Act.Framework.CustomEntities;
using Act.Shared.Collections;
using Act.Framework.MutableEntities;
using Act.Framework.Entities;

namespace ElviVel
{
    public partial class ScriptManager
    {
        QLicenseManager m_LicenseManager;
        /// <summary>
        /// Receives errors from the private update helpers, which catch and log rather than
        /// rethrow, and the notices the field-change handlers write when no sub-entity manager is
        /// found.
        /// </summary>
        Logger SMLogger;

        public ScriptManager()
        {
            az(this);
            SMLogger = Logger.GetInstance;
            m_LicenseManager = QLicenseManager.GetInstance;
        }

        /// <summary>
        /// Writes the same text to the console and to a modal message box; unlike the other public
        /// methods it makes no license check.
        /// </summary>
        public void Test()
        {
            Console.WriteLine("Yay!");
            MessageBox.Show("Yay!");
        }

        /// <summary>
        /// Field-change handler for the qualifier form. After the license and null-argument checks
        /// it resolves the sub-entity manager, then recomputes the monthly debt total only when the
        /// changed field, compared in lower case, matches one of three names. Every path returns
        /// null.
        /// </summary>
        public object[] OnQualifierFieldChange(string sFieldName, ActFramework oActApp, string sEntityName, CustomSubEntity oSubEntity, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager = null;

            // Both null checks come after the license check but before the manager lookup, so a
            // null field name or sub-entity costs no framework call.
            if (null == sFieldName)
                return null;

            if (null == oSubEntity)
                return null;

            AssignCustomEntity(ref oActApp, sEntityName, ref oCustomEntityDescriptor, ref oCustomSubEntityManager);
            // A missing manager is only logged and processing continues, because the debt update
            // works on the form controls alone.
            if (null == oCustomSubEntityManager)
                SMLogger.Log(ResourceTable.hh(32) + sEntityName);

            // Lower-casing lets the incoming field name match the stored names whatever case the
            // framework passes.
            var sLowerFieldName = sFieldName.ToLower();

            if (sLowerFieldName == ResourceTable.hh(96)
                || sLowerFieldName == ResourceTable.hh(136)
                || sLowerFieldName == ResourceTable.hh(166))
            {
                UpdateQualifierTotalDebt(oSubEntity, oCustomSubEntityManager, oCustomForm);
            }
            return null;
        }

        /// <summary>
        /// Sums three monthly amounts read from the form and writes the total to the debt field;
        /// for example 1200 + 300 + 150 writes 1650. decimal is not in IsNumericType, so GetValue
        /// takes its general path: a null or empty field counts as 0 and other text goes through
        /// Convert.ChangeType.
        /// </summary>
        private void UpdateQualifierTotalDebt(CustomSubEntity oSubEntity, CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, Form oCustomForm)
        {
            try
            {
                // These control names contain a newline character, and the editor's Name must
                // include it for FindControl to find the control.
                decimal housingMonthly = GetValue<decimal>("Qualifier_Housing\n(Monthly)", oCustomForm);
                decimal otherMonthly = GetValue<decimal>("Qualifier_Other\n(Monthly)", oCustomForm);
                decimal creditCardMonthly = GetValue<decimal>(ResourceTable.hh(262), oCustomForm);

                decimal totalDebt = housingMonthly + otherMonthly + creditCardMonthly;

                // UpdateField throws when the target control is missing; the catch below turns
                // that into a log entry instead of an error for the caller.
                UpdateField("Qualifier_Debt_(Monthly)", totalDebt, oCustomForm);
            }
            catch (Exception ex)
            {
                SMLogger.Log("Error in updating qualifier total debt fields. Message : " + ex.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Places two buttons side by side along the bottom-left of the form, replacing any earlier
        /// button with the same name so that repeated calls leave one of each. Each is 150 by 25
        /// pixels at y = iFormHeight - 50; with a height of 600 both sit at y 550, the first at x 5
        /// and the second at x 160, leaving a 5-pixel gap.
        /// </summary>
        public void AddLoanButtons(Control.ControlCollection oCSObjectControl, int iFormHeight)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return;

            // The second argument true makes Find search nested containers as well as direct
            // children.
            var c = oCSObjectControl.Find(ResourceTable.hh(420), true);
            if (c.Length > 0)
                oCSObjectControl.Remove(c[0]);

            var btn = new Button();
            btn.SetBounds(5, iFormHeight - 50, 150, 25);
            // Anchoring to bottom and left keeps the button the same distance from the bottom edge
            // when the form is resized.
            btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn.Name = ResourceTable.hh(420);
            btn.Text = ResourceTable.hh(460);
            oCSObjectControl.Add(btn);
            // BringToFront moves the button to the top of the z-order so other controls on the
            // form do not cover it.
            btn.BringToFront();

            c = oCSObjectControl.Find(ResourceTable.hh(504), true);
            if (c.Length > 0)
                oCSObjectControl.Remove(c[0]);

            btn = new Button();
            btn.SetBounds(160, iFormHeight - 50, 150, 25);
            btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn.Name = ResourceTable.hh(504);
            btn.Text = ResourceTable.hh(534);
            oCSObjectControl.Add(btn);
            btn.BringToFront();
        }

        /// <summary>
        /// Unlike AddLoanButtons, each button is toggled: when a button with that name already
        /// exists it is removed and not recreated, and a new one is added only when none exists. A
        /// second call therefore removes both buttons that a first call added.
        /// </summary>
        public void AddMortgageButtons(Control.ControlCollection oCSObjectControl, int iFormHeight)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return;

            var c = oCSObjectControl.Find(ResourceTable.hh(2524), true);
            if (c.Length > 0)
                oCSObjectControl.Remove(c[0]);
            else
            {
                var btn = new Button();
                btn.SetBounds(5, iFormHeight - 50, 150, 25);
                btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                btn.Name = ResourceTable.hh(2524);
                btn.Text = ResourceTable.hh(2572);
                oCSObjectControl.Add(btn);
                btn.BringToFront();
            }

            // The second button is checked on its own, independent of what happened to the first.
            c = oCSObjectControl.Find(ResourceTable.hh(2624), true);
            if (c.Length > 0)
                oCSObjectControl.Remove(c[0]);
            else
            {
                var btn = new Button();
                btn.SetBounds(160, iFormHeight - 50, 150, 25);
                btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                btn.Name = ResourceTable.hh(2624);
                btn.Text = ResourceTable.hh(2662);
                oCSObjectControl.Add(btn);
                btn.BringToFront();
            }
        }

        /// <summary>
        /// Maps a frequency name to payments per year: 1, 12, 26, 6, 4, 24 or 52. The comparison is
        /// exact, which is why callers lower-case the text first. Any other text, including empty,
        /// gives 0, which callers treat as an invalid frequency.
        /// </summary>
        private static int GetPeriodsPerYear(string sFrequency)
        {
            if (sFrequency == ResourceTable.hh(708))
                return 1;
            if (sFrequency == ResourceTable.hh(728))
                return 12;
            if (sFrequency == ResourceTable.hh(746))
                return 26;
            if (sFrequency == ResourceTable.hh(768))
                return 6;
            if (sFrequency == ResourceTable.hh(792))
                return 4;
            if (sFrequency == ResourceTable.hh(814))
                return 24;
            if (sFrequency == ResourceTable.hh(842))
                return 52;
            return 0;
        }

        /// <summary>
        /// Works backwards from a periodic payment to the loan it can carry. It reads the rate,
        /// amortization years, frequency and payment, and converts the annual rate to a per-period
        /// rate. It then takes the present value of the payments and, after the user confirms,
        /// writes the rounded loan amount, calls Update on the record and refreshes the monthly
        /// debt total.
        /// </summary>
        public object[] CalculateCanadianLoan(ActFramework actApp, string contentId, CustomSubEntity oLetter, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> customSubEntityManager = null;
            AssignCustomEntity(ref actApp, contentId, ref oCustomEntityDescriptor, ref customSubEntityManager);

            var message = "";
            GetString(ResourceTable.hh(262), oCustomForm);
            var interestRateText = GetString(ResourceTable.hh(578), oCustomForm);
            var amortizationText = GetString(ResourceTable.hh(608), oCustomForm);
            var frequencyText = GetString(ResourceTable.hh(636), oCustomForm);
            var paymentText = GetString(ResourceTable.hh(672), oCustomForm);

            double interestRate = 0;
            double amortizationYears = 0;
            double payment = 0;

            // double.Parse uses the current culture and throws on text it cannot read; this method
            // has no catch, so such an exception goes to the caller.
            if (!String.IsNullOrEmpty(paymentText))
                payment = double.Parse(paymentText);

            if (frequencyText == null)
                frequencyText = "";

            // Frequency is checked before the rate and amortization are parsed, so a bad frequency
            // stops with an error box even when other fields are also invalid.
            int periodsPerYear = GetPeriodsPerYear(frequencyText.ToLower());
            if (periodsPerYear == 0)
            {
                MessageBox.Show(ResourceTable.hh(858), ResourceTable.hh(940), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            if (!String.IsNullOrEmpty(interestRateText))
                interestRate = double.Parse(interestRateText);

            if (!String.IsNullOrEmpty(amortizationText))
                amortizationYears = double.Parse(amortizationText);

            // An empty amortization field leaves 0 and stops here; with a zero exponent below, the
            // power would be 1 and the loan would come out as 0.
            if (amortizationYears <= 0)
            {
                MessageBox.Show(ResourceTable.hh(974), ResourceTable.hh(940), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }

            // Canadian rates compound semi-annually
            double periodicRate = (Math.Pow(Math.Pow(1 + interestRate / 100 / 2, 2), 1.0 / periodsPerYear) - 1) * 100;
            // periodicRate is a percentage per period: at 6% a year paid 12 times, 1.03 squared is
            // 1.0609, its twelfth root minus 1 is about 0.004939, so periodicRate is about 0.4939.
            // The loan is the present value of amortizationYears × periodsPerYear payments at that
            // rate, turned back into a fraction by the /100.
            double loanAmount = payment * (1 - Math.Pow(1 + periodicRate / 100, -amortizationYears * periodsPerYear)) / (periodicRate / 100);

            // The dialog text repeats the inputs together with the periodic rate rounded to 4
            // places and the payment and loan rounded to 2.
            message += ResourceTable.hh(940) + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1082) + interestRateText + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1136) + amortizationYears.ToString() + ResourceTable.hh(1182) + Environment.NewLine;
            message += ResourceTable.hh(1198) + frequencyText + ResourceTable.hh(1250) + Math.Round(periodicRate, 4).ToString() + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1260) + frequencyText + ResourceTable.hh(1300) + Math.Round(payment, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1312) + Math.Round(loanAmount, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1354);

            // Any answer but Yes leaves the form untouched, since nothing has been written before
            // this point.
            if (MessageBox.Show(message, ResourceTable.hh(940), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return null;

            // The loan is stored as a decimal rounded to 2 places; the record's Update runs before
            // the debt total is recomputed from the form.
            UpdateField(ResourceTable.hh(262), (decimal)Math.Round(loanAmount, 2), oCustomForm);
            oLetter.Update();
            UpdateQualifierTotalDebt(oLetter, customSubEntityManager, oCustomForm);
            return null;
        }

        /// <summary>
        /// Same flow as CalculateCanadianLoan, except that the per-period rate is the nominal
        /// annual rate split evenly across the payments and kept as a fraction rather than a
        /// percentage.
        /// </summary>
        public object[] CalculateUSALoan(ActFramework oActApp, string sContentId, CustomSubEntity oLetter, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager = null;
            AssignCustomEntity(ref oActApp, sContentId, ref oCustomEntityDescriptor, ref oCustomSubEntityManager);

            var message = "";
            GetString(ResourceTable.hh(262), oCustomForm);
            var interestRateText = GetString(ResourceTable.hh(578), oCustomForm);
            var amortizationText = GetString(ResourceTable.hh(608), oCustomForm);
            var frequencyText = GetString(ResourceTable.hh(636), oCustomForm);
            var paymentText = GetString(ResourceTable.hh(672), oCustomForm);

            double interestRate = 0;
            double amortizationYears = 0;
            double payment = 0;

            if (!String.IsNullOrEmpty(paymentText))
                payment = double.Parse(paymentText);

            if (frequencyText == null)
                frequencyText = "";

            int periodsPerYear = GetPeriodsPerYear(frequencyText.ToLower());
            if (periodsPerYear == 0)
            {
                MessageBox.Show(ResourceTable.hh(858), ResourceTable.hh(940), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            if (!String.IsNullOrEmpty(interestRateText))
                interestRate = double.Parse(interestRateText);

            if (!String.IsNullOrEmpty(amortizationText))
                amortizationYears = double.Parse(amortizationText);

            if (amortizationYears <= 0)
            {
                MessageBox.Show(ResourceTable.hh(974), ResourceTable.hh(940), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            // At 6% monthly, periodicRate is 6 / 1200 = 0.005. With a payment of 1000 over 25
            // years, 1.005 to the power -300 is about 0.22397, so the loan is 0.77603 × 1000 /
            // 0.005, about 155,207.
            double periodicRate = interestRate / (periodsPerYear * 100);
            double loanAmount = (1 - Math.Pow(1 + periodicRate, -amortizationYears * periodsPerYear)) * payment / periodicRate;

            message += ResourceTable.hh(940) + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1082) + interestRateText + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1136) + amortizationYears.ToString() + ResourceTable.hh(1182) + Environment.NewLine + Environment.NewLine;
            // periodicRate is a fraction here, so it is multiplied by 100 to show as a percentage
            // like the Canadian figures.
            message += ResourceTable.hh(1198) + frequencyText + ResourceTable.hh(1250) + Math.Round(periodicRate * 100, 4).ToString() + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1260) + frequencyText + ResourceTable.hh(1300) + Math.Round(payment, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1312) + Math.Round(loanAmount, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1506);

            if (MessageBox.Show(message, ResourceTable.hh(940), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return null;

            UpdateField(ResourceTable.hh(262), (decimal)Math.Round(loanAmount, 2), oCustomForm);
            oLetter.Update();
            UpdateQualifierTotalDebt(oLetter, oCustomSubEntityManager, oCustomForm);
            return null;
        }

        /// <summary>
        /// Goes the other way from the loan calculators. From the loan amount, rate, amortization
        /// and frequency it derives the periodic payment, then simulates the payments of the term
        /// to total the interest and principal paid. After confirmation it writes the rate,
        /// payment, both totals, the payment count and a remaining figure, then recomputes total
        /// payments from those written fields.
        /// </summary>
        public object[] CalculateCanadianMortgage(ActFramework actApp, string contentId, CustomSubEntity oLetter, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> customSubEntityManager = null;
            AssignCustomEntity(ref actApp, contentId, ref oCustomEntityDescriptor, ref customSubEntityManager);

            var message = "";
            var loanAmountText = GetString(ResourceTable.hh(262), oCustomForm);
            var interestRateText = GetString(ResourceTable.hh(578), oCustomForm);
            var amortizationText = GetString(ResourceTable.hh(1664), oCustomForm);
            var frequencyText = GetString(ResourceTable.hh(636), oCustomForm);
            var termText = GetString(ResourceTable.hh(1706), oCustomForm);

            double loanAmount = 0;
            double interestRate = 0;
            double amortizationYears = 0;
            double termYears = 0;

            if (frequencyText == null)
                frequencyText = "";

            // In the mortgage calculators the frequency check runs before any field text is
            // parsed.
            int periodsPerYear = GetPeriodsPerYear(frequencyText.ToLower());
            if (periodsPerYear == 0)
            {
                MessageBox.Show(ResourceTable.hh(858), ResourceTable.hh(1718), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            if (!String.IsNullOrEmpty(loanAmountText))
                loanAmount = double.Parse(loanAmountText);

            if (!String.IsNullOrEmpty(interestRateText))
                interestRate = double.Parse(interestRateText);

            if (!String.IsNullOrEmpty(amortizationText))
                amortizationYears = double.Parse(amortizationText);

            if (!String.IsNullOrEmpty(termText))
                termYears = double.Parse(termText);

            if (amortizationYears <= 0)
            {
                MessageBox.Show(ResourceTable.hh(974), ResourceTable.hh(1718), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }

            // Canadian rates compound semi-annually
            double periodicRate = (Math.Pow(Math.Pow(1 + interestRate / 100 / 2, 2), 1.0 / periodsPerYear) - 1) * 100;
            // Standard annuity payment using the compounded rate turned into a fraction by /100.
            // Amortization sets the size of the payment, while the term below only sets how many
            // payments are simulated.
            double payment = loanAmount * (periodicRate / 100) / (1 - Math.Pow(1 + periodicRate / 100, -amortizationYears * periodsPerYear));

            double balance = loanAmount;
            double totalInterest = 0;
            double totalPrincipal = 0;

            // The loop runs while paymentNumber ≤ termYears × periodsPerYear. A 5-year monthly
            // term runs 60 times, a 2.5-year annual term runs twice, and an empty term runs no
            // times, which leaves both totals at 0.
            for (int paymentNumber = 1; paymentNumber <= termYears * periodsPerYear; paymentNumber++)
            {
                // Each period charges interest on the balance left after the previous payment, and
                // the rest of the fixed payment reduces the balance.
                double interestPaid = balance * (periodicRate / 100);
                double principalPaid = payment - interestPaid;
                totalInterest += interestPaid;
                totalPrincipal += principalPaid;
                balance -= principalPaid;
            }

            message += ResourceTable.hh(1718) + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1312) + loanAmount.ToString() + Environment.NewLine;
            message += ResourceTable.hh(1082) + interestRateText + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1136) + amortizationYears.ToString() + ResourceTable.hh(1182) + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1198) + frequencyText + ResourceTable.hh(1250) + Math.Round(periodicRate, 4).ToString() + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1260) + frequencyText + ResourceTable.hh(1300) + Math.Round(payment, 2).ToString() + Environment.NewLine + Environment.NewLine;
            // The term and the payment count are shown cut to whole numbers by the int casts.
            message += ResourceTable.hh(1760) + ((int)termYears).ToString() + ResourceTable.hh(1182) + Environment.NewLine;
            message += ResourceTable.hh(1776) + ((int)(termYears * periodsPerYear)).ToString() + ResourceTable.hh(1828) + Environment.NewLine;
            message += ResourceTable.hh(1850) + Math.Round(totalInterest, 2).ToString() + Environment.NewLine;
            message += ResourceTable.hh(1898) + Math.Round(totalPrincipal, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1948);

            if (MessageBox.Show(message, ResourceTable.hh(1718), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return null;

            // Writes happen only after Yes. The payment count goes to the field that
            // UpdateTotalPayments reads, so that call has to come after these writes.
            UpdateField(ResourceTable.hh(2104), (decimal)Math.Round(periodicRate, 4), oCustomForm);
            UpdateField(ResourceTable.hh(672), (decimal)Math.Round(payment, 2), oCustomForm);
            UpdateField(ResourceTable.hh(2152), (decimal)Math.Round(totalInterest, 2), oCustomForm);
            UpdateField(ResourceTable.hh(2182), (decimal)Math.Round(totalPrincipal, 2), oCustomForm);
            UpdateField(ResourceTable.hh(2214), (int)(termYears * periodsPerYear), oCustomForm);
            // The value written is the loan amount minus the sum of both totals, rounded to 2
            // places and made into a decimal by formatting the double and parsing the text.
            UpdateField(ResourceTable.hh(2240), decimal.Parse(Math.Round(loanAmount - (totalInterest + totalPrincipal), 2).ToString()), oCustomForm);

            UpdateTotalPayments(oLetter, customSubEntityManager, oCustomForm);
            return null;
        }

        /// <summary>
        /// Same steps as CalculateCanadianMortgage, but the per-period rate is annual rate /
        /// (periodsPerYear × 100), and Update is called on the record before total payments are
        /// refreshed.
        /// </summary>
        public object[] CalculateUSAMortgage(ActFramework actApp, string contentId, CustomSubEntity oLetter, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> customSubEntityManager = null;
            AssignCustomEntity(ref actApp, contentId, ref oCustomEntityDescriptor, ref customSubEntityManager);

            var message = "";
            var loanAmountText = GetString(ResourceTable.hh(262), oCustomForm);
            var interestRateText = GetString(ResourceTable.hh(578), oCustomForm);
            var amortizationText = GetString(ResourceTable.hh(1664), oCustomForm);
            var frequencyText = GetString(ResourceTable.hh(636), oCustomForm);
            var termText = GetString(ResourceTable.hh(1706), oCustomForm);

            double loanAmount = 0;
            double interestRate = 0;
            double amortizationYears = 0;
            double termYears = 0;

            if (frequencyText == null)
                frequencyText = "";

            int periodsPerYear = GetPeriodsPerYear(frequencyText.ToLower());
            if (periodsPerYear == 0)
            {
                MessageBox.Show(ResourceTable.hh(858), ResourceTable.hh(1718), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            // Here the term is parsed first, so when several fields hold bad text its parse error
            // is the one that is raised.
            if (!String.IsNullOrEmpty(termText))
                termYears = double.Parse(termText);

            if (!String.IsNullOrEmpty(loanAmountText))
                loanAmount = double.Parse(loanAmountText);

            if (!String.IsNullOrEmpty(interestRateText))
                interestRate = double.Parse(interestRateText);

            if (!String.IsNullOrEmpty(amortizationText))
                amortizationYears = double.Parse(amortizationText);

            if (amortizationYears <= 0)
            {
                MessageBox.Show(ResourceTable.hh(974), ResourceTable.hh(1718), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            double periodicRate = interestRate / (periodsPerYear * 100);
            double discountFactor = 1 - Math.Pow(1 + periodicRate, -amortizationYears * periodsPerYear);
            // With 100,000 at 6% monthly over 25 years, periodicRate is 0.005, discountFactor is
            // about 0.77603 and payment is about 644.30.
            double payment = loanAmount * (periodicRate / discountFactor);

            double balance = loanAmount;
            double totalInterest = 0;
            double totalPrincipal = 0;

            for (int paymentNumber = 1; paymentNumber <= termYears * periodsPerYear; paymentNumber++)
            {
                double interestPaid = balance * periodicRate;
                double principalPaid = payment - interestPaid;
                totalInterest += interestPaid;
                totalPrincipal += principalPaid;
                balance -= principalPaid;
            }

            message += ResourceTable.hh(1718) + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1312) + loanAmount.ToString() + Environment.NewLine;
            message += ResourceTable.hh(1082) + interestRateText + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1136) + amortizationYears.ToString() + ResourceTable.hh(1182) + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1198) + frequencyText + ResourceTable.hh(1250) + Math.Round(periodicRate * 100, 4).ToString() + ResourceTable.hh(1130) + Environment.NewLine;
            message += ResourceTable.hh(1260) + frequencyText + ResourceTable.hh(1300) + Math.Round(payment, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1760) + ((int)termYears).ToString() + ResourceTable.hh(1182) + Environment.NewLine;
            message += ResourceTable.hh(1776) + ((int)(termYears * periodsPerYear)).ToString() + ResourceTable.hh(1828) + Environment.NewLine;
            message += ResourceTable.hh(1850) + Math.Round(totalInterest, 2).ToString() + Environment.NewLine;
            message += ResourceTable.hh(1898) + Math.Round(totalPrincipal, 2).ToString() + Environment.NewLine + Environment.NewLine;
            message += ResourceTable.hh(1948);

            if (MessageBox.Show(message, ResourceTable.hh(1718), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return null;

            // The rate is stored as a percentage, ×100 from the fraction, so it matches what the
            // Canadian calculator writes to the same field.
            UpdateField(ResourceTable.hh(2104), (decimal)Math.Round(periodicRate * 100, 4), oCustomForm);
            UpdateField(ResourceTable.hh(672), (decimal)Math.Round(payment, 2), oCustomForm);
            UpdateField(ResourceTable.hh(2152), (decimal)Math.Round(totalInterest, 2), oCustomForm);
            UpdateField(ResourceTable.hh(2182), (decimal)Math.Round(totalPrincipal, 2), oCustomForm);
            UpdateField(ResourceTable.hh(2214), (int)(termYears * periodsPerYear), oCustomForm);
            UpdateField(ResourceTable.hh(2240), (decimal)Math.Round(loanAmount - (totalInterest + totalPrincipal), 2), oCustomForm);

            oLetter.Update();
            UpdateTotalPayments(oLetter, customSubEntityManager, oCustomForm);
            return null;
        }

        /// <summary>
        /// Dispatches on the lower-cased name of the changed field. Two names refresh total
        /// payments, two refresh the maturity date, two refresh the loan balance and one copies the
        /// current user's contact. The branches are exclusive and checked in that order, other
        /// names do nothing, and every path returns null.
        /// </summary>
        public object[] OnMortgageFieldChange(string sFieldName, ActFramework actApp, string sEntityName, CustomSubEntity oSubEntity, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager = null;

            if (null == sFieldName)
                return null;

            if (null == oSubEntity)
                return null;

            AssignCustomEntity(ref actApp, sEntityName, ref oCustomEntityDescriptor, ref oCustomSubEntityManager);
            if (null == oCustomSubEntityManager)
                SMLogger.Log(ResourceTable.hh(32) + sEntityName);

            var sLowerFieldName = sFieldName.ToLower();

            // ResourceTable.hh(166) also triggers the debt update in OnQualifierFieldChange; in
            // this handler it drives the loan balance instead.
            if (sLowerFieldName == ResourceTable.hh(2274) || sLowerFieldName == ResourceTable.hh(2310))
                UpdateTotalPayments(oSubEntity, oCustomSubEntityManager, oCustomForm);
            else if (sLowerFieldName == ResourceTable.hh(2336) || sLowerFieldName == ResourceTable.hh(2364))
                UpdateMaturityDate(ref oSubEntity, ref oCustomSubEntityManager, oCustomForm);
            else if (sLowerFieldName == ResourceTable.hh(2420) || sLowerFieldName == ResourceTable.hh(166))
                UpdateLoanBalance(ref actApp, ref oCustomSubEntityManager, ref oSubEntity, oCustomForm);
            else if (sLowerFieldName == ResourceTable.hh(2376))
                UpdateUserContact(ref actApp, ref oCustomSubEntityManager, ref oSubEntity, oCustomForm);

            return null;
        }

        /// <summary>
        /// Writes the loan amount minus the value of the field ResourceTable.hh(2376), cast to int,
        /// which drops the fraction toward zero: 250000.75 − 1000.50 gives 249000.
        /// UpdateUserContact reads that same field as a bool.
        /// </summary>
        private void UpdateLoanBalance(ref ActFramework oActApp, ref CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, ref CustomSubEntity oSubEntity, Form oCustomForm)
        {
            try
            {
                decimal loanAmount = GetValue<decimal>(ResourceTable.hh(262), oCustomForm);
                decimal deduction = GetValue<decimal>(ResourceTable.hh(2376), oCustomForm);
                UpdateField(ResourceTable.hh(2240), (int)(loanAmount - deduction), oCustomForm);
            }
            catch (Exception ex)
            {
                SMLogger.Log(ResourceTable.hh(2450) + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one resolves the manager before the null checks. One
        /// field name fills or clears the address fields from the linked contact, and any other
        /// non-null field recomputes the property difference.
        /// </summary>
        public object[] OnPropertyFieldChange(string sFieldName, ActFramework oActApp, string sEntityName, CustomSubEntity oSubEntity, Form oCustomForm)
        {
            if (!m_LicenseManager.IsLicenseActivated())
                return null;

            CustomEntityDescriptor oCustomEntityDescriptor = null;
            CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager = null;

            AssignCustomEntity(ref oActApp, sEntityName, ref oCustomEntityDescriptor, ref oCustomSubEntityManager);
            if (null == oCustomSubEntityManager)
                SMLogger.Log(ResourceTable.hh(32) + sEntityName);

            if (null == sFieldName)
                return null;

            if (null == oSubEntity)
                return null;

            if (sFieldName.ToLower() == ResourceTable.hh(4490))
            {
                AssignCustomEntity(ref oActApp, sEntityName, ref oCustomEntityDescriptor, ref oCustomSubEntityManager);
                FillContactAddress(oSubEntity, oCustomSubEntityManager, ref oActApp, oCustomForm);
            }
            else
                UpdatePropertyDifference(oSubEntity, oCustomSubEntityManager, oCustomForm);

            return null;
        }

        /// <summary>
        /// Uses the first contact linked to the record, and warns and stops when there is none.
        /// When the field ResourceTable.hh(2920), lower-cased, equals ResourceTable.hh(2970), the
        /// user is asked whether to copy the contact's address into five form fields; otherwise the
        /// user is asked whether to clear those five fields. Declining either prompt changes
        /// nothing.
        /// </summary>
        private void FillContactAddress(CustomSubEntity oSubEntity, CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, ref ActFramework oActApp, Form oCustomForm)
        {
            try
            {
                ContactList contacts = oSubEntity.GetContacts(new SortCriteria[0]);
                Contact contact = null;
                if (contacts == null || contacts.Count == 0)
                {
                    MessageBox.Show(ResourceTable.hh(2714), ResourceTable.hh(2890), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                contact = contacts[0];

                // GetString returns "" rather than null for an empty field, so ToLower always has
                // a string to work on.
                if (GetString(ResourceTable.hh(2920), oCustomForm).ToLower() == ResourceTable.hh(2970))
                {
                    if (MessageBox.Show(ResourceTable.hh(2982), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        string firstLine = GetFieldText(FindFieldDescriptor(ResourceTable.hh(3202), RecordType.Contact, ref oActApp), contact);
                        string secondLine = GetFieldText(FindFieldDescriptor(ResourceTable.hh(3224), RecordType.Contact, ref oActApp), contact);
                        // The two address lines are joined with the separator
                        // ResourceTable.hh(3282) only when the second line is non-empty, so a
                        // one-line address gets no trailing separator.
                        if (String.IsNullOrEmpty(secondLine))
                            UpdateField(ResourceTable.hh(3246), firstLine, oCustomForm);
                        else
                            UpdateField(ResourceTable.hh(3246), firstLine + ResourceTable.hh(3282) + secondLine, oCustomForm);

                        // Each contact field is found by display name. If none matches,
                        // FindFieldDescriptor returns null and GetFieldText throws on it; the
                        // catch below logs the error, and the fields written before it keep their
                        // new values.
                        UpdateField(ResourceTable.hh(3288), GetFieldText(FindFieldDescriptor(ResourceTable.hh(3318), RecordType.Contact, ref oActApp), contact), oCustomForm);
                        UpdateField(ResourceTable.hh(3330), GetFieldText(FindFieldDescriptor(ResourceTable.hh(3368), RecordType.Contact, ref oActApp), contact), oCustomForm);
                        UpdateField(ResourceTable.hh(3388), GetFieldText(FindFieldDescriptor(ResourceTable.hh(3424), RecordType.Contact, ref oActApp), contact), oCustomForm);
                        UpdateField(ResourceTable.hh(3442), GetFieldText(FindFieldDescriptor(ResourceTable.hh(3474), RecordType.Contact, ref oActApp), contact), oCustomForm);
                    }
                }
                else if (MessageBox.Show(ResourceTable.hh(3500), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    UpdateField(ResourceTable.hh(3246), "", oCustomForm);
                    UpdateField(ResourceTable.hh(3288), "", oCustomForm);
                    UpdateField(ResourceTable.hh(3330), "", oCustomForm);
                    UpdateField(ResourceTable.hh(3388), "", oCustomForm);
                    UpdateField(ResourceTable.hh(3442), "", oCustomForm);
                }
            }
            catch (Exception ex)
            {
                SMLogger.Log(ResourceTable.hh(3634) + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Picks the descriptor set for the record type from the framework and returns the first
        /// descriptor whose display name matches when both are lower-cased. With no match it logs
        /// the type and name and returns null.
        /// </summary>
        private MutableEntityFieldDescriptor FindFieldDescriptor(string sFieldName, RecordType recordType, ref ActFramework oActApp)
        {
            MutableEntityFieldDescriptor[] fields = null;

            switch (recordType)
            {
                case RecordType.Contact:
                    fields = oActApp.Contacts.GetContactFieldDescriptors();
                    break;
                case RecordType.Company:
                    fields = oActApp.Companies.GetCompanyFieldDescriptors();
                    break;
                case RecordType.Group:
                    fields = oActApp.Groups.GetGroupFieldDescriptors();
                    break;
                case RecordType.Opportunity:
                    fields = oActApp.Opportunities.GetMutableEntityFieldDescriptors();
                    break;
            }

            for (int i = 0; i < fields.Length; i++)
            {
                var descriptor = fields[i];
                if (descriptor.DisplayName.ToLower() == sFieldName.ToLower())
                    return descriptor;
            }

            SMLogger.Log(recordType.ToString() + ResourceTable.hh(3706) + sFieldName, LogLevel.ERROR);
            return null;
        }

        /// <summary>
        /// Searches the whole control tree of the form by name and returns the first match. A
        /// missing control throws; GetValue turns that into a message box and the update helpers
        /// turn it into a log entry.
        /// </summary>
        private Control FindControl(string sFieldName, Form oCustomForm)
        {
            var controls = oCustomForm.Controls.Find(sFieldName, true);
            if (controls == null || controls.Length == 0)
                throw new Exception(ResourceTable.hh(3746) + sFieldName + ResourceTable.hh(3790));
            return controls[0];
        }

        /// <summary>
        /// Lists nine integral and floating types that GetValue parses through decimal. decimal
        /// itself, byte and bool are not among them and take the general conversion path.
        /// </summary>
        private bool IsNumericType(Type type)
        {
            return type == typeof(int)
                || type == typeof(double)
                || type == typeof(long)
                || type == typeof(short)
                || type == typeof(float)
                || type == typeof(uint)
                || type == typeof(ushort)
                || type == typeof(ulong)
                || type == typeof(sbyte);
        }

        /// <summary>
        /// A CheckedComboBoxEdit gives its Text, and any other control is cast to BaseEdit and
        /// gives its EditValue. For types in IsNumericType the value's text is parsed as decimal
        /// and then converted, so "12.0" gives 12 for int and null gives default. For other types,
        /// null or empty gives default and anything else is converted directly. Any failure shows a
        /// message box with the field name and the exception and returns default(T).
        /// </summary>
        private T GetValue<T>(string sFieldName, Form oCustomForm)
        {
            try
            {
                var control = FindControl(sFieldName, oCustomForm);
                object value = null;
                var checkedCombo = control as CheckedComboBoxEdit;
                if (checkedCombo != null)
                    value = checkedCombo.Text;
                else
                    value = ((BaseEdit)control).EditValue;

                if (IsNumericType(typeof(T)))
                {
                    // An empty string is not null, so on this path it reaches decimal.Parse and
                    // fails into the catch below, whereas the general path maps empty text to
                    // default.
                    if (value != null)
                        return (T)Convert.ChangeType(decimal.Parse(value.ToString()), typeof(T));
                    return default(T);
                }

                if (value == null || value.ToString() == "")
                    return default(T);

                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceTable.hh(3930) + sFieldName + ResourceTable.hh(3996) + ex.ToString());
                return default(T);
            }
        }

        /// <summary>
        /// Returns the editor value as text. It gives "" for a null value and after any read
        /// failure, since GetValue then returns null, so callers can use string methods on the
        /// result without a null check.
        /// </summary>
        private string GetString(string sFieldName, Form oCustomForm)
        {
            return GetValue<object>(sFieldName, oCustomForm)?.ToString() ?? "";
        }

        /// <summary>
        /// Writes through BaseEdit.EditValue on the named control and silently skips an
        /// XtraUserControl. Unlike GetValue there is no catch here, so a missing control, or one
        /// that is not a BaseEdit, throws to the caller.
        /// </summary>
        protected void UpdateField(string sFieldName, object oValue, Form oCustomForm)
        {
            var control = FindControl(sFieldName, oCustomForm);
            if (control is XtraUserControl)
                return;
            ((BaseEdit)control).EditValue = oValue;
        }

        /// <summary>
        /// Subtracts the second field from the first, counting empty text as 0: 350000 − 275000
        /// writes 75000. The difference is formatted with ResourceTable.hh(4084) and parsed back,
        /// so the written decimal carries that format's rounding.
        /// </summary>
        private void UpdatePropertyDifference(CustomSubEntity oSubEntity, CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, Form oCustomForm)
        {
            try
            {
                string firstText = GetString(ResourceTable.hh(4006), oCustomForm);
                string secondText = GetString(ResourceTable.hh(4036), oCustomForm);
                decimal first = 0.0M;
                decimal second = 0.0M;
                if (!String.IsNullOrEmpty(firstText))
                    first = decimal.Parse(firstText);
                if (!String.IsNullOrEmpty(secondText))
                    second = decimal.Parse(secondText);
                UpdateField(ResourceTable.hh(4068), decimal.Parse((first - second).ToString(ResourceTable.hh(4084))), oCustomForm);
            }
            catch (Exception ex)
            {
                SMLogger.Log(ResourceTable.hh(4092) + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// The maturity date is the start date's anniversary after the term's years, so a 5-year
        /// term from 1 January 2024 ends on 1 January 2029. A term that is not a whole number fails
        /// int.Parse, and the error is logged.
        /// </summary>
        private void UpdateMaturityDate(ref CustomSubEntity oSubEntity, ref CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, Form oCustomForm)
        {
            try
            {
                string termText = GetString(ResourceTable.hh(1706), oCustomForm);
                // An empty start date reads as default(DateTime), so the maturity date is counted
                // from that minimum date rather than the read failing.
                DateTime startDate = GetValue<DateTime>(ResourceTable.hh(4150), oCustomForm);
                UpdateField(ResourceTable.hh(4178), startDate.AddYears(int.Parse(termText)), oCustomForm);
            }
            catch (Exception ex)
            {
                SMLogger.Log(ResourceTable.hh(4208) + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// When the field ResourceTable.hh(2376) reads as true, writes the ToString text of the
        /// current user's contact to the field ResourceTable.hh(4278). When it is false the target
        /// is left as it was, not cleared. The contact is read before the check, so a failure there
        /// is logged even when the flag is false.
        /// </summary>
        private void UpdateUserContact(ref ActFramework oActApp, ref CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, ref CustomSubEntity oSubEntity, Form oCustomForm)
        {
            try
            {
                bool isChecked = GetValue<bool>(ResourceTable.hh(2376), oCustomForm);
                string contactName = oActApp.CurrentUser.Contact.ToString();
                if (isChecked)
                    UpdateField(ResourceTable.hh(4278), contactName, oCustomForm);
            }
            catch (Exception ex)
            {
                SMLogger.Log(ResourceTable.hh(4312) + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Looks up the custom entity descriptor by name and then the sub-entity manager for that
        /// descriptor, and returns both through ref parameters; oActApp is passed by ref but is
        /// only read.
        /// </summary>
        private static void AssignCustomEntity(ref ActFramework oActApp, string sEntityName, ref CustomEntityDescriptor oCustomEntityDescriptor, ref CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager)
        {
            oCustomEntityDescriptor = oActApp.CustomEntities.GetEntityDescriptor(sEntityName);
            oCustomSubEntityManager = oActApp.CustomEntities.GetSubEntityManager<CustomSubEntity>(oCustomEntityDescriptor);
        }

        /// <summary>
        /// Multiplies the payment count by the per-payment amount, both read back from the form, so
        /// 60 × 644.30 writes 38658. The mortgage calculators write those two fields just before
        /// calling this. The product is formatted with ResourceTable.hh(4084) and parsed back
        /// before it is written.
        /// </summary>
        private void UpdateTotalPayments(CustomSubEntity oSubEntity, CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager, Form oCustomForm)
        {
            try
            {
                int numberOfPayments = GetValue<int>(ResourceTable.hh(2214), oCustomForm);
                decimal payment = GetValue<decimal>(ResourceTable.hh(672), oCustomForm);
                UpdateField(ResourceTable.hh(4390), decimal.Parse(((decimal)numberOfPayments * payment).ToString(ResourceTable.hh(4084))), oCustomForm);
            }
            catch (Exception ex)
            {
                SMLogger.Log(ResourceTable.hh(4420) + ex.ToString(), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Same display-name match as FindFieldDescriptor, but over the sub-entity manager's
        /// fields; with no match it logs the name and returns null.
        /// </summary>
        private MutableEntityFieldDescriptor FindSubEntityFieldDescriptor(string sFieldName, CustomSubEntityManager<CustomSubEntity> oCustomSubEntityManager)
        {
            foreach (MutableEntityFieldDescriptor descriptor in oCustomSubEntityManager.GetMutableEntityFieldDescriptors())
            {
                if (descriptor.DisplayName.ToLower() == sFieldName.ToLower())
                    return descriptor;
            }
            SMLogger.Log(ResourceTable.hh(4540) + sFieldName, LogLevel.ERROR);
            return null;
        }

        /// <summary>
        /// Reads the field through the descriptor's PropertyDescriptor base and returns its text,
        /// or "" when the value is null.
        /// </summary>
        private string GetFieldText(MutableEntityFieldDescriptor oDescriptor, Entity oEntity)
        {
            object value = ((PropertyDescriptor)oDescriptor).GetValue(oEntity);
            if (value != null)
                return value.ToString();
            return "";
        }
    }
}
