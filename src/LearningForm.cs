/*
 * Binds the learning settings of a shared TARuntime to controls, each of which writes its new
 * state straight into the runtime's field, so there is no apply step. The owner sets run and
 * startTime, and a 100 ms timer turns them into the elapsed-time label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

// AI > Learning window: learning settings of the runtime and the running time of a run

namespace TASysTest
{
    public class LearningForm : Form
    {
        public bool run;
        public double startTime;
        private readonly TARuntime _runtime;
        private readonly Label _labelTime;

        /// <summary>
        /// The ref argument is copied into a field, so the form keeps this runtime object even if
        /// the caller later assigns another one to its variable.
        /// </summary>
        public LearningForm(ref TARuntime runtime)
        {
            _runtime = runtime;
            Text = "Learning";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(260, 150);

            var trainer = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 12), Width = 155 };
            trainer.Items.AddRange(Enum.GetNames(typeof(TrainerType)));
            // The enum value doubles as the list index, which lines up with the names only while
            // the enum's values run 0, 1, 2 and so on without gaps.
            trainer.SelectedIndex = (int)_runtime.MLtype;
            trainer.SelectedIndexChanged += (s, e) => _runtime.MLtype = (TrainerType)trainer.SelectedIndex;

            var statistic = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 40), Width = 155 };
            statistic.Items.AddRange(Enum.GetNames(typeof(StatisticType)));
            statistic.SelectedIndex = (int)_runtime.statisticType;
            statistic.SelectedIndexChanged += (s, e) => _runtime.statisticType = (StatisticType)statistic.SelectedIndex;

            var createModel = new CheckBox { Text = "Create a new model", Checked = _runtime.createModel, Location = new Point(12, 68), AutoSize = true };
            createModel.CheckedChanged += (s, e) => _runtime.createModel = createModel.Checked;

            var learning = new CheckBox { Text = "Collect learning data", Checked = _runtime.learning, Location = new Point(12, 92), AutoSize = true };
            learning.CheckedChanged += (s, e) => _runtime.learning = learning.Checked;

            _labelTime = new Label { Text = "Running time: 0 s", Location = new Point(12, 122), AutoSize = true };

            Controls.AddRange(new Control[]
            {
                new Label { Text = "Trainer", Location = new Point(12, 15), AutoSize = true }, trainer,
                new Label { Text = "Statistic", Location = new Point(12, 43), AutoSize = true }, statistic,
                createModel, learning, _labelTime
            });

            var timer = new Timer { Interval = 100 };
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // startTime is read on the same Heartbeat clock, so with startTime 12.0 and a clock of
            // 15.34 the label reads 3.3 s; while run is false the last text stays.
            if (run)
                _labelTime.Text = $@"Running time: {Heartbeat.MonotoneTime - startTime:F1} s";
        }

        // closing only hides the window, so it can be shown again
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only closes by the user are cancelled; closing at application exit or shutdown goes
            // through.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
