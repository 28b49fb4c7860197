/*
 * Hosts the noise study panel and the browser pane that shows its report, and connects both to one
 * shared DataModel and Controller. Loading a noise file, from the command-line path or the Open
 * dialog, fills the model and asks the controller for a full recalculation and report. Ticking a
 * report option only rewrites the report from the results already calculated. The controller
 * writes each report under the temp folder's ESSTATUS directory and shows it in the pane.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ESSTATUS.Processors;
using ICC.Services;
using ICC.UI;

namespace ESSTATUS
{
    /// <summary>
    /// The Noise Study panel beside the report pane.
    /// </summary>
    public partial class MainForm : Form
    {
        private readonly DataModel model = new DataModel();
        private readonly Controller controller = new Controller();
        /// <summary>
        /// Null when no file was given, in which case nothing is loaded at start.
        /// </summary>
        private readonly string noiseFile;

        /// <summary>
        /// The panel and the controller must share the same model instance, since the controller
        /// passes it to the report builder while the panel reads and calculates from it.
        /// </summary>
        public MainForm(string noiseFile)
        {
            InitializeComponent();
            this.noiseFile = noiseFile;
            noiseStudy.Model = model;
            noiseStudy.Controller = controller;
            controller.Model = model;
            controller.CurrentProcessor = noiseStudy;
            controller.ReportPane = reportPane;
            controller.ReportFolder = Path.Combine(Path.GetTempPath(), "ESSTATUS");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (noiseFile != null)
            {
                LoadNoiseFile(noiseFile);
            }
        }

        /// <summary>
        /// Fills the model's noise table from the file and makes the report.
        /// </summary>
        public void LoadNoiseFile(string path)
        {
            model.LoadNoiseFile(path);
            // true makes the processor recalculate from the new rows before the report is rebuilt;
            // null passes no extra tables.
            controller.RefreshCurrentProcessor(true, null);
        }

        private void OpenClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Noise files (*.csv;*.txt)|*.csv;*.txt|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    LoadNoiseFile(dialog.FileName);
                }
            }
        }

        private void ExitClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ReportOptionsChanged(object sender, EventArgs e)
        {
            model.ShowChartDescriptions = showChartDescriptionsMenuItem.Checked;
            model.OutputData = outputNoiseDataMenuItem.Checked;
            // false skips recalculation, because the options change only what the report shows.
            controller.RefreshCurrentProcessor(false, null);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem optionsMenuItem;
        private ToolStripMenuItem showChartDescriptionsMenuItem;
        private ToolStripMenuItem outputNoiseDataMenuItem;
        private UINoiseStudy noiseStudy;
        private WebBrowser reportPane;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showChartDescriptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.outputNoiseDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noiseStudy = new ESSTATUS.Processors.UINoiseStudy();
            this.reportPane = new System.Windows.Forms.WebBrowser();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.optionsMenuItem});
            this.menuStrip.Name = "menuStrip";
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openMenuItem,
            this.exitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Text = "&File";
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Click += new System.EventHandler(this.OpenClick);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.ExitClick);
            // 
            // optionsMenuItem
            // 
            this.optionsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showChartDescriptionsMenuItem,
            this.outputNoiseDataMenuItem});
            this.optionsMenuItem.Name = "optionsMenuItem";
            this.optionsMenuItem.Text = "&Options";
            // 
            // showChartDescriptionsMenuItem
            // 
            this.showChartDescriptionsMenuItem.CheckOnClick = true;
            this.showChartDescriptionsMenuItem.Name = "showChartDescriptionsMenuItem";
            this.showChartDescriptionsMenuItem.Text = "Show chart descriptions";
            this.showChartDescriptionsMenuItem.CheckedChanged += new System.EventHandler(this.ReportOptionsChanged);
            // 
            // outputNoiseDataMenuItem
            // 
            this.outputNoiseDataMenuItem.CheckOnClick = true;
            this.outputNoiseDataMenuItem.Name = "outputNoiseDataMenuItem";
            this.outputNoiseDataMenuItem.Text = "Output noise data";
            this.outputNoiseDataMenuItem.CheckedChanged += new System.EventHandler(this.ReportOptionsChanged);
            // 
            // noiseStudy
            // 
            this.noiseStudy.Dock = System.Windows.Forms.DockStyle.Left;
            this.noiseStudy.Name = "noiseStudy";
            // 
            // reportPane
            // 
            this.reportPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportPane.Name = "reportPane";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1200, 800);
            this.Controls.Add(this.reportPane);
            this.Controls.Add(this.noiseStudy);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "Noise Study";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
