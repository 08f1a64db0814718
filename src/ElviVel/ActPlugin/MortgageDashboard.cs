/*
 * When the form loads, it fills a read-only grid from the "Mortgage Details" custom table through
 * CustomTableManager. It adds one column for each field descriptor of that table. It then adds one
 * row for each record that GetAllMortgageRecords returns. Each cell comes from GetValue for one
 * field and one record, so cells line up with their columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Act.Framework.MutableEntities;
using Act.UI;
using ALLAVEL;
using ALLAVEL.Models;

namespace ElviVel.ActPlugin
{
    /// <summary>
    /// Lists the mortgage records, earliest maturity first: one row per record and one column per
    /// field of the mortgage table.
    /// </summary>
    public class MortgageDashboard : Form
    {
        private DataGridView gridRecords;

        public MortgageDashboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This must be set before the form is shown, because the Load handler reads its
        /// ActFramework at once.
        /// </summary>
        public ActApplication _actApp { get; set; }

        private void MortgageDashboard_Load(object sender, EventArgs e)
        {
            CustomTableManager tableManager = new CustomTableManager(_actApp.ActFramework);
            List<MutableEntityFieldDescriptor> fields = tableManager.GetCustomFieldDescriptors("Mortgage Details");
            foreach (MutableEntityFieldDescriptor field in fields)
            {
                gridRecords.Columns.Add(field.Name, field.DisplayName);
            }

            // EMPTY as the operator asks for records of every funding state.
            var records = tableManager.GetAllMortgageRecords(ComparisonOperators.EMPTY, false, 0, 0);
            // A null result leaves the columns in place with no rows.
            if (records == null)
            {
                return;
            }
            foreach (var record in records)
            {
                gridRecords.Rows.Add(fields.Select(field => (object)tableManager.GetValue(field, record)).ToArray());
            }
        }

        private void InitializeComponent()
        {
            this.gridRecords = new DataGridView();
            this.SuspendLayout();
            this.gridRecords.AllowUserToAddRows = false;
            this.gridRecords.Dock = DockStyle.Fill;
            this.gridRecords.Name = "gridRecords";
            this.gridRecords.ReadOnly = true;
            this.ClientSize = new Size(700, 400);
            this.Controls.Add(this.gridRecords);
            this.Name = "MortgageDashboard";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.MortgageDashboard_Load);
            this.ResumeLayout(false);
        }
    }
}
