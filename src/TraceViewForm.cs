/*
 * Lists each trace step in a grid, with one column per runtime variable after Time and Event.
 */
using System.Linq;
using System.Windows.Forms;

// Trace view: a row a step with its time, event and the variables' values

namespace TASysTest
{
    public class TraceViewForm : Form
    {
        public TraceViewForm(TraceLogger traceLogger, TARuntime runtime)
        {
            Text = "Trace";
            Width = 1000;
            Height = 600;
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
            list.Columns.Add("Time", 100);
            list.Columns.Add("Event", 400);
            // Cells are filled by position from each line's VariableDump, which holds name=value
            // texts, so they sit under the right header only when the dump was recorded in the
            // same order as allVariables.Keys.
            foreach (var name in runtime.allVariables.Keys)
                list.Columns.Add(name, 80);

            if (traceLogger.CompleteTrace?.TraceLines != null)
                foreach (var line in traceLogger.CompleteTrace.TraceLines)
                    list.Items.Add(new ListViewItem(new[] { line.Time.ToString("F6"), line.EventString }.Concat(line.VariableDump).ToArray()));
            Controls.Add(list);
        }
    }
}
