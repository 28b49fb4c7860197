using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ICC.Services;

namespace ICC.UI
{
    /// <summary>
    /// A processor's panel: it reads the model, calculates and writes its part of the report.
    /// </summary>
    public class ProcessorUI : UserControl
    {
        public DataModel Model { get; set; }
        public Controller Controller { get; set; }

        public virtual void InitProcessorParameters(ProcessorDataList data)
        {
        }

        public virtual void ExecuteCalculation()
        {
        }

        public virtual void GenerateReport(ReportBuilder reportBuilder)
        {
        }
    }

    public class ProcessorDataList : List<DataTable>
    {
    }
}
