/*
 * Rebuilds the current processor's report and shows it in the report pane; all four properties
 * must be set before the first refresh.
 */
using System;
using System.Windows.Forms;
using ICC.Services;

namespace ICC.UI
{
    /// <summary>
    /// Runs the current processor on the model and shows its report in the report pane.
    /// </summary>
    public class Controller
    {
        public DataModel Model { get; set; }
        public ProcessorUI CurrentProcessor { get; set; }
        public WebBrowser ReportPane { get; set; }
        public string ReportFolder { get; set; }

        public void RefreshCurrentProcessor(bool recalculate, ProcessorDataList data)
        {
            try
            {
                CurrentProcessor.InitProcessorParameters(data);
                if (recalculate)
                {
                    CurrentProcessor.ExecuteCalculation();
                }
                // A fresh builder per refresh starts an empty document, so earlier report text
                // never carries over.
                ReportBuilder reportBuilder = new ReportBuilder(Model, ReportFolder);
                CurrentProcessor.GenerateReport(reportBuilder);
                ReportPane.Navigate(reportBuilder.Save());
            }
            catch (Exception ex)
            {
                // Any failure in setting parameters, calculating or writing stops the refresh and
                // leaves the pane on its previous page.
                MessageBox.Show(ex.Message, "Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
