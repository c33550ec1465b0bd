/*
 * Drives a test-run window for a TASystem: the constructor builds one TAPanel per template
 * instance of a new TARuntime and lays them out in a grid, and a 20 ms animation timer redraws
 * them and swaps in a single zoomed panel on request. The buttons connect to and disconnect from
 * an adaptor, then start a BackgroundWorker that either steps the runtime live or replays a loaded
 * trace, paced by the track-bar interval. Both workers share the _runTest flag, which the Stop
 * button, the auto-stop timer and the step loop clear to end a run. The worker's completion
 * handlers then restore the UI and store the run's trace log for saving, viewing or replaying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using static TASysTest.TARuntime;


// Run form and thread

namespace TASysTest
{
    public partial class RunForm : Form
    {
        /// <summary>
        /// Created once per form and also published through Lists.currentRuntime and handed to the
        /// LearningForm, so all three work on the same runtime.
        /// </summary>
        private readonly TARuntime _runtime;
        /// <summary>
        /// Grid panels, in the same order as _runtime.TemplateInstances; GIF and screenshot file
        /// names rely on this shared index.
        /// </summary>
        private readonly List<TAPanel> _panelsToUpdate;
        /// <summary>
        /// Replaced by the runtime's trace log after each live run, and filled by Load Trace; Run
        /// Trace replays whatever it holds.
        /// </summary>
        private TraceLogger _traceLogger;
        private BackgroundWorker _bw;
        /// <summary>
        /// Loop condition of both worker loops; set on the UI thread and read on the worker thread.
        /// </summary>
        private bool _runTest;
        private bool _adaptorRunning;
        private TAPanel zoomedPanel;
        /// <summary>
        /// Countdown value saved by CheckTime and written back to minToCloseCon when a run stops.
        /// </summary>
        private int _autoLogoutVal = 30;
        private TableLayoutPanel tlp;
        private bool zoomed = false;
        private TableLayoutPanel tlpZ;
        private List<int> templatePicturesNum = new List<int>();
        private bool terminate = false;
        /// <summary>
        /// Signals GifThread to add one frame per panel; the Set in Bw_DoWorkFromTrace's finally
        /// wakes it so it can see terminate and exit.
        /// </summary>
        private static EventWaitHandle addGifFrame   = new AutoResetEvent(false);
        /// <summary>
        /// Animation ticks left before the status label is cleared; 100 ticks at the 20 ms timer
        /// interval is about 2 seconds.
        /// </summary>
        private int toolStripDelay = 100;
        private bool runFinished = false;
        /// <summary>
        /// Seconds between steps, recomputed from the track bar at each run start, e.g. 250 ms
        /// gives 0.25.
        /// </summary>
        private double _interval = 0.05;

        private const bool experiment = true;

        private LearningForm _learningForm;



        public RunForm(TASystem system)
        {
            // Must run first, since the code below reads and changes the designer controls.
            InitializeComponent();

            _runtime = new TARuntime(system);
            Lists.currentRuntime = _runtime;
            textBoxLog.Text = _runtime.Log;
            covCritComboBox.SelectedIndex = 0;
            _traceLogger = new TraceLogger();
            _panelsToUpdate = new List<TAPanel>();

            foreach (var template in _runtime.TemplateInstances)
            {
                var newPanel = new TAPanel { DisplayTemplate = template };
                _panelsToUpdate.Add(newPanel);
                templatePicturesNum.Add(0);
            }

            tlp = new TableLayoutPanel();
            // The grid is near square: columns = ceil(sqrt(n)), and rows equal columns unless that
            // is already n, then one row. For n = 5 this gives 3 x 3; for n = 2 it gives 2 x 1;
            // for n = 4 it gives 2 x 2.
            int tlpMinColumnCount = (int)(Math.Ceiling(Math.Sqrt(_panelsToUpdate.Count)));
            int tlpMinRowCount = ((tlpMinColumnCount == _panelsToUpdate.Count) ? 1 : tlpMinColumnCount);
            tlp.RowCount = tlpMinRowCount;
            tlp.ColumnCount = tlpMinColumnCount;
            tlp.Location = new Point(12, 220);
            tlp.Size = new Size(Width - 36, Height - 220 - 72);
            for (int i = 0; i < tlpMinColumnCount; i++)
                tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / tlpMinColumnCount));

            for (int i = 0; i < tlpMinRowCount; i++)
                tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / tlpMinRowCount));

            tlp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            var top = 212;
            for (var i = 0; i < _panelsToUpdate.Count; i++)
            {
                _panelsToUpdate[i].Top = 12 + top;
                _panelsToUpdate[i].Left = 12;
                _panelsToUpdate[i].Height = 200;
                _panelsToUpdate[i].Width = Width - 24;
                _panelsToUpdate[i].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // Panel i goes to column i % columns and row i / columns, so with 3 columns panel
                // 4 lands at column 1, row 1.
                tlp.Controls.Add(_panelsToUpdate[i], i % tlp.ColumnCount, i / tlp.ColumnCount);
                top += 212;
            }

            this.Controls.Add(tlp);
            this.Show();
            _learningForm?.Dispose();
           // The learning window is built once here but only shown from the AI menu item.
           _learningForm = new LearningForm(ref _runtime);
        }


        private void RunForm_Load(object sender, EventArgs e)
        {
            // Drops any fractional part of the countdown value before the first run reads it.
            minToCloseCon.Value = decimal.ToInt32(minToCloseCon.Value);
            timerAnimation.Start();
        }

        /// <summary>
        /// Performs one runtime step on the UI thread and shows the updated log.
        /// </summary>
        private void buttonStep_Click(object sender, EventArgs e)
        {
            _runtime.Step();
            textBoxLog.Text = _runtime.Log;
        }

        private void timerAnimation_Tick(object sender, EventArgs e)
        {
            var panelIndex = -1;
            // Starts another live run on its own once the previous one has finished, while kolo is
            // below 11, the countdown field holds exactly 900 and is editable.
            if(runFinished && _runtime.kolo < 11 && minToCloseCon.Value == 900 && minToCloseCon.Enabled)
            {
                buttonRun.PerformClick();
            }

            if (toolStripDelay > 0)
                toolStripDelay--;
            else
                toolStripStatusLabel1.Text = "";
            // While zoomed, only the zoomed copy is animated; panelIndex stays -1 here, which is
            // harmless because selectPanel ignores the index when already zoomed and just restores
            // the grid.
            if (zoomed)
            {
                if (zoomedPanel.zoom)
                {
                    zoomedPanel.zoom = false;
                    selectPanel(panelIndex);
                }
                zoomedPanel.Animate();
            } else
            {
                // panelIndex tracks the position of the panel being visited, so a panel asking for
                // zoom passes its own index to selectPanel.
                foreach (var panel in _panelsToUpdate)
                {
                    panelIndex++;
                    if (panel.zoom)
                    {
                        panel.zoom = false;
                        selectPanel(panelIndex);
                    }
                    panel.Animate();
                }
            }

        }

        /// <summary>
        /// Toggles between the grid (tlp) and a one-cell layout (tlpZ). Zooming builds a fresh
        /// TAPanel on the same template instance rather than moving the grid panel, so the grid
        /// stays intact for the way back.
        /// </summary>
        private void selectPanel(int panelIndex)
        {
            if (!zoomed)
            {
                zoomedPanel = new TAPanel { DisplayTemplate = _runtime.TemplateInstances[panelIndex] };
                // The previous zoom layout is kept after un-zooming and only disposed here when a
                // new zoom replaces it.
                tlpZ?.Dispose();
                tlpZ = new TableLayoutPanel();
                int tlpMinColumnCount = 1;
                int tlpMinRowCount = 1;
                tlpZ.RowCount = tlpMinRowCount;
                tlpZ.ColumnCount = tlpMinColumnCount;
                tlpZ.Location = new Point(12, 220);
                tlpZ.Size = new Size(Width - 36, Height - 220 - 72);
                for (int i = 0; i < tlpMinColumnCount; i++)
                    tlpZ.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / tlpMinColumnCount));

                for (int i = 0; i < tlpMinRowCount; i++)
                    tlpZ.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / tlpMinRowCount));

                tlpZ.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                var index = 212;
                for (var i = 0; i < 1; i++)
                {
                    zoomedPanel.Top = 12 + index;
                    zoomedPanel.Left = 12;
                    zoomedPanel.Height = 200;
                    zoomedPanel.Width = Width - 24;
                    zoomedPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    tlpZ.Controls.Add(zoomedPanel, i % tlpZ.ColumnCount, i / tlpZ.ColumnCount);
                    index += 212;
                }

                // Swapping the containers, not the panels, keeps the grid's cell assignments
                // unchanged.
                Controls.Remove(tlp);
                Controls.Add(tlpZ);
                zoomed = true;
            } else
            {
                Controls.Remove(tlpZ);
                Controls.Add(tlp);
                zoomed = false;
            }
        }


        /// <summary>
        /// Async so the UI stays responsive while the runtime connects; the second argument is true
        /// when EXAM is selected and false for VeriStand.
        /// </summary>
        private async void buttonInitAdaptor_Click(object sender, EventArgs e)
        {
            textBoxLog.Text = @"Initialize connection to adaptor. Please wait.";
            if (await _runtime.StartAdaptor(tasterHost.Text, examRadioButton.Checked))
            {
                AdaptorStarted();
            }
            else
            {
                textBoxLog.Text = @"Can't connected to adaptor!" + Environment.NewLine + TARun.Log;
                // The connection log is cleared after being shown so a later attempt starts with
                // an empty message.
                TARun.Log = String.Empty;
            }
        }

        /// <summary>
        /// Enables the run controls only after a successful connect; Run Trace also depends on a
        /// non-empty trace, which UpdateTraceCount decides.
        /// </summary>
        private void AdaptorStarted()
        {
            textBoxLog.Text = @"Succesfully connected to adaptor!";
            buttonStep.Enabled = true;
            buttonRun.Enabled = true;
            buttonRunCond.Enabled = true;
            _adaptorRunning = true;
            ButtonCloseConn.Enabled = true;
            UpdateTraceCount();
        }

        private void AdaptorStopped()
        {
            textBoxLog.Text = @"Succesfully close connection to adaptor!";
            buttonStep.Enabled = false;
            buttonRun.Enabled = false;
            buttonRunCond.Enabled = false;
            _adaptorRunning = false;
            ButtonCloseConn.Enabled = false;
            UpdateTraceCount();
        }

        private void UpdateTraceCount()
        {
            // Run Trace is enabled only while connected and the trace has at least one entry; when
            // disconnected its state is left as it was.
            labelTraceCount.Text = $@"Trace log: {_traceLogger.Count}  entries";
            if (_adaptorRunning)
                buttonRunFromTrace.Enabled = _traceLogger.Count > 0;
        }

        private async void ButtonCloseConn_Click(object sender, EventArgs e)
        {
            if (!_adaptorRunning)
                return;
            if (await _runtime.StopAdaptor())
                AdaptorStopped();
            // The adaptor log is shown whether or not the stop succeeded.
            textBoxLog.Text = TARun.Log;
        }

        /// <summary>
        /// Runs on the UI thread after Bw_DoWork ends, whether the loop stopped itself or Stop was
        /// pressed. Pressing Stop here resets the countdown controls and timers as well.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            buttonStop.PerformClick();
            textBoxLog.Text = @"Stopped!" + Environment.NewLine + _runtime.Log;
            if (e.Error != null)
                textBoxLog.Text += Environment.NewLine + e.Error.Message;
            _runtime.StepWithCondition = false;
            buttonStop.Enabled = false;
            covCritComboBox.Enabled = true;
            // The runtime's trace from this run replaces any previously loaded trace.
            _traceLogger = _runtime.TraceLog;
            UpdateTraceCount();
            _learningForm.run = false;
            // Edge highlights from the last step are cleared on every template so the panels stop
            // showing them.
            for (var i = 0; i < _runtime.TemplateInstances.Count; i++)
                _runtime.TemplateInstances[i].lastEdges.Clear();
        }

        /// <summary>
        /// Only clears the run state and the edge highlights; unlike the live-run handler it leaves
        /// the countdown timers and trace count as they are.
        /// </summary>
        private void Bw_RunWorkerCompletedFromTrace(object sender, RunWorkerCompletedEventArgs e)
        {
            textBoxLog.Text = @"Stopped!" + Environment.NewLine + _runtime.Log;
            if (e.Error != null)
                textBoxLog.Text += Environment.NewLine + e.Error.Message;
            if(Lists.deadlock)
                textBoxLog.Text += Environment.NewLine + "deadlock";
            buttonStop.Enabled = false;
            for (var i = 0; i < _runtime.TemplateInstances.Count; i++)
                _runtime.TemplateInstances[i].lastEdges.Clear();
        }

        /// <summary>
        /// Resets the runtime; with gif set, each panel also starts a GIF file named Screens/ +
        /// timestamp (ddMMyyyyHHmmss) + _GIF_ + its template name.
        /// </summary>
        private void reset(bool gif)
        {
            _runtime.Reset();
            if (gif)
            {
                var x = 0;
                foreach (var panel in _panelsToUpdate)
                {
                    panel.createGif(@"Screens/" + $"{DateTime.Now:ddMMyyyyHHmmss}" + "_GIF_" + _runtime.TemplateInstances[x].Name);
                    x++;
                }
            }
        }

        /// <summary>
        /// Worker-thread body of a live run. Step n is held back until start + n * _interval, so
        /// with 0.25 each step is due 0.25 later than the one before, measured from the start
        /// rather than from the previous step.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            reset(false);
            var val = 1;
            double start = Heartbeat.MonotoneTime;
            _learningForm.startTime = start;
            _learningForm.run = true;
            // Records a starting entry before the first real step.
            _runtime.TraceLog.SaveStep(-1, -1, -1, -1, _runtime.allVariables, "Zero step");
            while (_runTest)
            {
                // While the runtime reports stopClock, steps run without waiting and val does not
                // advance.
                if (!_runtime.stopClock)
                {
                    while (Heartbeat.MonotoneTime < start + val * _interval)
                        Thread.Sleep(0);
                }

                // A false result from Step ends the run as if Stop had been pressed.
                if (!_runtime.Step())
                {
                    _runTest = false;
                    break;
                }
                if (!_runtime.stopClock)
                val++;
            }
            // Writes coverage results to a file named from the ML type, statistic type and run
            // counter, then advances the counter read by the auto-restart check in
            // timerAnimation_Tick.
            _runtime.coverageStats.exportFinalData("results"+_runtime.MLtype.ToString()+_runtime.statisticType.ToString()+_runtime.kolo.ToString()+".txt");
            _runtime.kolo++;
            runFinished = true;
        }

        /// <summary>
        /// Background loop that adds one frame per panel each time addGifFrame is signalled, until
        /// terminate is set.
        /// </summary>
        public void GifThread()
        {
            while (!terminate)
            {
                addGifFrame.WaitOne();
                foreach (var tap in _panelsToUpdate)
                {
                    tap.gifAddFrame();
                }
            }
        }

        private void Bw_DoWorkFromTrace(object sender, DoWorkEventArgs e)
        {
            // Receives the trace logger passed to RunWorkerAsync by buttonRunFromTrace_Click.
            var log = e.Argument as TraceLogger;
            var trace = log?.CompleteTrace;
            var cnt = 0;
            var step = 100;
            var saveGif = false;
            Thread gifThread = new Thread(GifThread);
            // Asking Yes enables GIF capture; the dialog's value is parsed as the number of final
            // trace lines to record, and int.Parse throws on text that is not a whole number.
            using (var qd = new QuestionDialog("gif"))
            {
                if (qd.ShowDialog() == DialogResult.Yes)
                {
                    step = int.Parse(qd.value.Text);
                    reset(saveGif = true);
                    terminate = false;
                    gifThread.Start();
                }
                else
                {
                    reset(false);
                }
            }
            var val = 1;
            _runTest = true;
            double start = Heartbeat.MonotoneTime;
            try
            {
                while (_runTest)
                {
                    while (Heartbeat.MonotoneTime < start + val * _interval)
                        Thread.Sleep(0);

                    // Replays one line per tick; cnt is advanced here, so the check below compares
                    // lines already replayed.
                    if (!_runtime.StepFromTraceLine(trace?.TraceLines[cnt++]))
                    {
                        _runTest = false;
                        break;
                    }

                    // Stops after the last line; with a null trace this comparison is false and
                    // the loop relies on the step result instead.
                    if (cnt >= trace?.TraceLines.Count)
                    {
                        _runTest = false;
                        break;
                    }

                    // Frames are added only for the last step lines: with 500 lines and step 100,
                    // from cnt 401 on.
                    if (saveGif && cnt > trace?.TraceLines.Count - step)
                    {
                        foreach (var tap in _panelsToUpdate)
                            tap.gifAddFrame();
                    }
                    val++;
                }
            }
            finally
            {
                // Runs even if a step throws, so the GIF thread is stopped, joined and each
                // panel's GIF closed before the worker completes.
                _runTest = false;
                if (saveGif)
                {
                    terminate = true;
                    addGifFrame.Set();
                    gifThread.Join();
                    foreach (var tap in _panelsToUpdate)
                    {
                        tap.disposeGif();
                    }

                    saveGif = false;
                }
            }

        }

        /// <summary>
        /// Clearing _runTest lets the worker loop exit after its current step; the completion
        /// handler does the rest of the cleanup.
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            _runTest = false;
            enableAutoLogout.Enabled = true;
            minToCloseCon.Enabled = true;
            countdown.Enabled = false;
            // Restores the countdown start value that the Countdown timer had been decrementing.
            minToCloseCon.Value = _autoLogoutVal;
            _runtime.StepWithCondition = false;
            buttonStop.Enabled = false;
            closeConnection.Enabled = false;
        }

        private void ButtonRun_Click(object sender, EventArgs e)
        {
            CheckTime();
            ButtonRunClick();
        }

        private void ButtonRunCond_Click(object sender, EventArgs e)
        {
            CheckTime();
            _runtime.StepWithCondition = true;
            ButtonRunClick();
        }

        private void CheckTime()
        {
            // The current value is saved even when the countdown is off, so Stop restores it in
            // both cases.
            _autoLogoutVal = decimal.ToInt32(minToCloseCon.Value);
            if (!enableAutoLogout.Checked)
                return;
            enableAutoLogout.Enabled = false;
            minToCloseCon.Enabled = false;
            countdown.Enabled = true;
            // The auto-stop timer fires once the entered number of seconds has passed, e.g. 7200
            // gives 7,200,000 ms, and its tick presses Stop.
            closeConnection.Interval = decimal.ToInt32(minToCloseCon.Value) * 1000;
            closeConnection.Enabled = true;
        }

        private void ButtonRunClick()
        {
            // Ignores a second start while a run is active, so only one worker steps the runtime
            // at a time.
            if (_runTest)
                return;
            _runTest = true;
            runFinished = false;
            labelTraceCount.Text = @"Trace erased!";
            buttonStop.Enabled = true;
            covCritComboBox.Enabled = false;
            textBoxLog.Text = string.Empty;
            _interval = trackBarInterval.Value / 1000.0;
            // A new ML model is created for each AI run from the runtime's chosen trainer type;
            // for other strategies MLmodel is left unchanged.
            if (_runtime.SearchStrategy == StrategyType.AIRandom || _runtime.SearchStrategy == StrategyType.AISystematic)
            {
                switch (_runtime.MLtype)
                {
                    case TrainerType.LinReg:
                        _runtime.MLmodel = new MLLinearRegressionGrad(_runtime.statisticType, _runtime.createModel);
                        break;
                    case TrainerType.PoissonReg:
                        _runtime.MLmodel = new MLLinearRegressionPoisson(_runtime.statisticType, _runtime.createModel);
                        break;
                    case TrainerType.SdcaReg:
                        _runtime.MLmodel = new MLLinearRegressionSdca(_runtime.statisticType, _runtime.createModel);
                        break;
                    case TrainerType.Classification:
                        _runtime.MLmodel = new MLMultiClassification(_runtime.statisticType, _runtime.createModel);
                        break;
                    case TrainerType.Ranking:
                        _runtime.MLmodel = new MLRanking(_runtime.statisticType, _runtime.createModel);
                        break;
                    case TrainerType.Dummy:
                        _runtime.MLmodel = new MLmodel();
                        break;
                }
            }
            // A fresh worker per run, so handlers from an earlier run are not attached to this
            // one.
            _bw = new BackgroundWorker();
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            _bw.RunWorkerAsync();
        }

        private void buttonRunFromTrace_Click(object sender, EventArgs e)
        {
            if (_runTest)
                return;
            buttonStop.Enabled = true;
            textBoxLog.Text = string.Empty;
            _interval = trackBarInterval.Value / 1000.0;
            _bw = new BackgroundWorker();
            _bw.DoWork += Bw_DoWorkFromTrace;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompletedFromTrace;
            // Passes the current trace logger as the worker argument, read back in
            // Bw_DoWorkFromTrace.
            _bw.RunWorkerAsync(_traceLogger);
        }

        private void buttonLoadTrace_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog {Filter = @"*.xml|*.xml"})
            {
                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                // Loading replaces the content of the current logger and refreshes the count and
                // the Run Trace button.
                _traceLogger.Load(ofd.FileName);
                UpdateTraceCount();
            }
        }

        private void ButtonSaveTrace_Click(object sender, EventArgs e)
        {
            using (var sfd = new SaveFileDialog { Filter = @"*.xml|*.xml"})
                if(sfd.ShowDialog() == DialogResult.OK)
                    _traceLogger.Save(sfd.FileName);
        }

        private void TrackBarInterval_Scroll(object sender, EventArgs e) => labelInterval.Text = $@"Run tick interval = {trackBarInterval.Value} ms";

        private void ButtonViewTrace_Click(object sender, EventArgs e) => new TraceViewForm(_traceLogger, _runtime).Show();

        /// <summary>
        /// The combo's index is passed straight through: 0 for Node, 1 for Edge.
        /// </summary>
        private void CovCritComboBox_SelectedIndexChanged(object sender, EventArgs e) => _runtime.CoverageCriteriaSelected = covCritComboBox.SelectedIndex;

        /// <summary>
        /// Each strategy handler acts only for the button becoming checked, so the unchecking event
        /// of the previous choice changes nothing.
        /// </summary>
        private void RadioButtonRandom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonRandom.Checked)
                _runtime.SearchStrategy = StrategyType.Random;
        }

        private void RadioButtonSystematic_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSystematic.Checked)
                _runtime.SearchStrategy = StrategyType.Systematic;
        }

        private void RadioButtonRelevances_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonRelevances.Checked)
                _runtime.SearchStrategy = StrategyType.Relevances;
        }

        private void RadioButtonHeuristics_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHeuristics.Checked)
                _runtime.SearchStrategy = StrategyType.Heuristics;
        }

        private void RadioButtonAIRandom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonAIRandom.Checked)
                _runtime.SearchStrategy = StrategyType.AIRandom;
        }

        private void RadioButtonAISystematic_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonAISystematic.Checked)
                _runtime.SearchStrategy = StrategyType.AISystematic;
        }

        private void CheckBoxLearningOn_CheckedChanged(object sender, EventArgs e)
        {
          
        }

        private void learningWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _learningForm.Show();
            _learningForm.Activate();
        }
     
        /// <summary>
        /// Fires once the countdown interval set in CheckTime elapses; pressing Stop disables this
        /// timer again.
        /// </summary>
        private void CloseConnection_Tick(object sender, EventArgs e)
        {
            buttonStop.PerformClick();
        }

        /// <summary>
        /// Fires every second and lowers the displayed value by one, stopping at zero.
        /// </summary>
        private void Countdown_Tick(object sender, EventArgs e)
        {
            minToCloseCon.Value = minToCloseCon.Value > 0 ? minToCloseCon.Value -= 1 : 0;
            if (minToCloseCon.Value <= 0)
                countdown.Enabled = false;
        }

        private void minToCloseCon_ValueChanged(object sender, EventArgs e)
        {

        }

        private void minLabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves one picture per panel, named Screens/_ + timestamp + _ + template name;
        /// toolStripDelay is reset so the status text stays for about 2 seconds.
        /// </summary>
        private void buttonPrtSc_Click(object sender, EventArgs e)
        {
            int x = 0;
            toolStripDelay = 100;
            toolStripStatusLabel1.Text = "Saving template screenshot.";
            foreach (var panel in _panelsToUpdate)
            {
                panel.savePanelPicture(@"Screens/_" + $"{DateTime.Now:ddMMyyyyHHmmss}" + "_" + _runtime.TemplateInstances[x].Name);
                x++;
            }
            toolStripStatusLabel1.Text = "Template screenshot saved!";
        }
    }
}
