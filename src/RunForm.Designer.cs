namespace TASysTest
{
    partial class RunForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunForm));
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.buttonStep = new System.Windows.Forms.Button();
            this.timerAnimation = new System.Windows.Forms.Timer(this.components);
            this.buttonInitAdaptor = new System.Windows.Forms.Button();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonRunFromTrace = new System.Windows.Forms.Button();
            this.buttonLoadTrace = new System.Windows.Forms.Button();
            this.buttonSaveTrace = new System.Windows.Forms.Button();
            this.labelTraceCount = new System.Windows.Forms.Label();
            this.trackBarInterval = new System.Windows.Forms.TrackBar();
            this.labelInterval = new System.Windows.Forms.Label();
            this.buttonViewTrace = new System.Windows.Forms.Button();
            this.buttonRunCond = new System.Windows.Forms.Button();
            this.covCritComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonRandom = new System.Windows.Forms.RadioButton();
            this.radioButtonSystematic = new System.Windows.Forms.RadioButton();
            this.radioButtonRelevances = new System.Windows.Forms.RadioButton();
            this.ButtonCloseConn = new System.Windows.Forms.Button();
            this.closeConnection = new System.Windows.Forms.Timer(this.components);
            this.enableAutoLogout = new System.Windows.Forms.CheckBox();
            this.minToCloseCon = new System.Windows.Forms.NumericUpDown();
            this.minLabel = new System.Windows.Forms.Label();
            this.countdown = new System.Windows.Forms.Timer(this.components);
            this.tasterHost = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.veriStandRadioButton = new System.Windows.Forms.RadioButton();
            this.examRadioButton = new System.Windows.Forms.RadioButton();
            this.radioButtonAIRandom = new System.Windows.Forms.RadioButton();
            this.radioButtonAISystematic = new System.Windows.Forms.RadioButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.learningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.learningWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonPrtSc = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonHeuristics = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minToCloseCon)).BeginInit();
            this.panel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxLog
            // 
            this.textBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLog.Location = new System.Drawing.Point(12, 160);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLog.Size = new System.Drawing.Size(860, 54);
            this.textBoxLog.TabIndex = 4;
            // 
            // buttonStep
            // 
            this.buttonStep.Enabled = false;
            this.buttonStep.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonStep.Location = new System.Drawing.Point(234, 96);
            this.buttonStep.Name = "buttonStep";
            this.buttonStep.Size = new System.Drawing.Size(105, 36);
            this.buttonStep.TabIndex = 5;
            this.buttonStep.Text = "Step";
            this.buttonStep.UseVisualStyleBackColor = true;
            this.buttonStep.Click += new System.EventHandler(this.buttonStep_Click);
            // 
            // timerAnimation
            // 
            this.timerAnimation.Interval = 20;
            this.timerAnimation.Tick += new System.EventHandler(this.timerAnimation_Tick);
            // 
            // buttonInitAdaptor
            // 
            this.buttonInitAdaptor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonInitAdaptor.Location = new System.Drawing.Point(12, 27);
            this.buttonInitAdaptor.Name = "buttonInitAdaptor";
            this.buttonInitAdaptor.Size = new System.Drawing.Size(105, 36);
            this.buttonInitAdaptor.TabIndex = 6;
            this.buttonInitAdaptor.Text = "Connect";
            this.buttonInitAdaptor.UseVisualStyleBackColor = true;
            this.buttonInitAdaptor.Click += new System.EventHandler(this.buttonInitAdaptor_Click);
            // 
            // buttonRun
            // 
            this.buttonRun.Enabled = false;
            this.buttonRun.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRun.Image = ((System.Drawing.Image)(resources.GetObject("buttonRun.Image")));
            this.buttonRun.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRun.Location = new System.Drawing.Point(234, 12);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(105, 36);
            this.buttonRun.TabIndex = 7;
            this.buttonRun.Text = "Run";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.ButtonRun_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonStop.Image = ((System.Drawing.Image)(resources.GetObject("buttonStop.Image")));
            this.buttonStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonStop.Location = new System.Drawing.Point(345, 54);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(105, 36);
            this.buttonStop.TabIndex = 9;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonRunFromTrace
            // 
            this.buttonRunFromTrace.Enabled = false;
            this.buttonRunFromTrace.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRunFromTrace.Image = ((System.Drawing.Image)(resources.GetObject("buttonRunFromTrace.Image")));
            this.buttonRunFromTrace.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRunFromTrace.Location = new System.Drawing.Point(345, 12);
            this.buttonRunFromTrace.Name = "buttonRunFromTrace";
            this.buttonRunFromTrace.Size = new System.Drawing.Size(105, 36);
            this.buttonRunFromTrace.TabIndex = 11;
            this.buttonRunFromTrace.Text = "Run Trace";
            this.buttonRunFromTrace.UseVisualStyleBackColor = true;
            this.buttonRunFromTrace.Click += new System.EventHandler(this.buttonRunFromTrace_Click);
            // 
            // buttonLoadTrace
            // 
            this.buttonLoadTrace.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonLoadTrace.Image = ((System.Drawing.Image)(resources.GetObject("buttonLoadTrace.Image")));
            this.buttonLoadTrace.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonLoadTrace.Location = new System.Drawing.Point(767, 12);
            this.buttonLoadTrace.Name = "buttonLoadTrace";
            this.buttonLoadTrace.Size = new System.Drawing.Size(105, 36);
            this.buttonLoadTrace.TabIndex = 12;
            this.buttonLoadTrace.Text = "Load Trace";
            this.buttonLoadTrace.UseVisualStyleBackColor = true;
            this.buttonLoadTrace.Click += new System.EventHandler(this.buttonLoadTrace_Click);
            // 
            // buttonSaveTrace
            // 
            this.buttonSaveTrace.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonSaveTrace.Image = ((System.Drawing.Image)(resources.GetObject("buttonSaveTrace.Image")));
            this.buttonSaveTrace.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSaveTrace.Location = new System.Drawing.Point(767, 54);
            this.buttonSaveTrace.Name = "buttonSaveTrace";
            this.buttonSaveTrace.Size = new System.Drawing.Size(105, 36);
            this.buttonSaveTrace.TabIndex = 13;
            this.buttonSaveTrace.Text = "Save Trace";
            this.buttonSaveTrace.UseVisualStyleBackColor = true;
            this.buttonSaveTrace.Click += new System.EventHandler(this.ButtonSaveTrace_Click);
            // 
            // labelTraceCount
            // 
            this.labelTraceCount.AutoSize = true;
            this.labelTraceCount.Location = new System.Drawing.Point(764, 135);
            this.labelTraceCount.Name = "labelTraceCount";
            this.labelTraceCount.Size = new System.Drawing.Size(98, 13);
            this.labelTraceCount.TabIndex = 14;
            this.labelTraceCount.Text = "Trace log: 0 entries";
            // 
            // trackBarInterval
            // 
            this.trackBarInterval.LargeChange = 10;
            this.trackBarInterval.Location = new System.Drawing.Point(456, 12);
            this.trackBarInterval.Maximum = 2000;
            this.trackBarInterval.Minimum = 100;
            this.trackBarInterval.Name = "trackBarInterval";
            this.trackBarInterval.Size = new System.Drawing.Size(305, 45);
            this.trackBarInterval.TabIndex = 15;
            this.trackBarInterval.TickFrequency = 25;
            this.trackBarInterval.Value = 250;
            this.trackBarInterval.Scroll += new System.EventHandler(this.TrackBarInterval_Scroll);
            // 
            // labelInterval
            // 
            this.labelInterval.AutoSize = true;
            this.labelInterval.Location = new System.Drawing.Point(554, 44);
            this.labelInterval.Name = "labelInterval";
            this.labelInterval.Size = new System.Drawing.Size(130, 13);
            this.labelInterval.TabIndex = 16;
            this.labelInterval.Text = "Run tick interval = 250 ms";
            // 
            // buttonViewTrace
            // 
            this.buttonViewTrace.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonViewTrace.Location = new System.Drawing.Point(767, 96);
            this.buttonViewTrace.Name = "buttonViewTrace";
            this.buttonViewTrace.Size = new System.Drawing.Size(105, 36);
            this.buttonViewTrace.TabIndex = 17;
            this.buttonViewTrace.Text = "View Trace";
            this.buttonViewTrace.UseVisualStyleBackColor = true;
            this.buttonViewTrace.Click += new System.EventHandler(this.ButtonViewTrace_Click);
            // 
            // buttonRunCond
            // 
            this.buttonRunCond.Enabled = false;
            this.buttonRunCond.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRunCond.Image = ((System.Drawing.Image)(resources.GetObject("buttonRunCond.Image")));
            this.buttonRunCond.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRunCond.Location = new System.Drawing.Point(234, 54);
            this.buttonRunCond.Name = "buttonRunCond";
            this.buttonRunCond.Size = new System.Drawing.Size(105, 36);
            this.buttonRunCond.TabIndex = 18;
            this.buttonRunCond.Text = "Run Cond";
            this.buttonRunCond.UseVisualStyleBackColor = true;
            this.buttonRunCond.Click += new System.EventHandler(this.ButtonRunCond_Click);
            // 
            // covCritComboBox
            // 
            this.covCritComboBox.FormattingEnabled = true;
            this.covCritComboBox.Items.AddRange(new object[] {
            "Node",
            "Edge"});
            this.covCritComboBox.Location = new System.Drawing.Point(345, 111);
            this.covCritComboBox.Name = "covCritComboBox";
            this.covCritComboBox.Size = new System.Drawing.Size(105, 21);
            this.covCritComboBox.TabIndex = 19;
            this.covCritComboBox.SelectedIndexChanged += new System.EventHandler(this.CovCritComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(345, 95);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Coverage criteria:";
            // 
            // radioButtonRandom
            // 
            this.radioButtonRandom.AutoSize = true;
            this.radioButtonRandom.Checked = true;
            this.radioButtonRandom.Location = new System.Drawing.Point(469, 73);
            this.radioButtonRandom.Name = "radioButtonRandom";
            this.radioButtonRandom.Size = new System.Drawing.Size(65, 17);
            this.radioButtonRandom.TabIndex = 21;
            this.radioButtonRandom.TabStop = true;
            this.radioButtonRandom.Text = "Random";
            this.radioButtonRandom.UseVisualStyleBackColor = true;
            this.radioButtonRandom.CheckedChanged += new System.EventHandler(this.RadioButtonRandom_CheckedChanged);
            // 
            // radioButtonSystematic
            // 
            this.radioButtonSystematic.AutoSize = true;
            this.radioButtonSystematic.Location = new System.Drawing.Point(557, 73);
            this.radioButtonSystematic.Name = "radioButtonSystematic";
            this.radioButtonSystematic.Size = new System.Drawing.Size(76, 17);
            this.radioButtonSystematic.TabIndex = 22;
            this.radioButtonSystematic.TabStop = true;
            this.radioButtonSystematic.Text = "Systematic";
            this.radioButtonSystematic.UseVisualStyleBackColor = true;
            this.radioButtonSystematic.CheckedChanged += new System.EventHandler(this.RadioButtonSystematic_CheckedChanged);
            // 
            // radioButtonRelevances
            // 
            this.radioButtonRelevances.AutoSize = true;
            this.radioButtonRelevances.Location = new System.Drawing.Point(660, 73);
            this.radioButtonRelevances.Name = "radioButtonRelevances";
            this.radioButtonRelevances.Size = new System.Drawing.Size(82, 17);
            this.radioButtonRelevances.TabIndex = 23;
            this.radioButtonRelevances.TabStop = true;
            this.radioButtonRelevances.Text = "Relevances";
            this.radioButtonRelevances.UseVisualStyleBackColor = true;
            this.radioButtonRelevances.CheckedChanged += new System.EventHandler(this.RadioButtonRelevances_CheckedChanged);
            // 
            // ButtonCloseConn
            // 
            this.ButtonCloseConn.Enabled = false;
            this.ButtonCloseConn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ButtonCloseConn.Location = new System.Drawing.Point(12, 79);
            this.ButtonCloseConn.Name = "ButtonCloseConn";
            this.ButtonCloseConn.Size = new System.Drawing.Size(105, 36);
            this.ButtonCloseConn.TabIndex = 6;
            this.ButtonCloseConn.Text = "Disconnect";
            this.ButtonCloseConn.UseVisualStyleBackColor = true;
            this.ButtonCloseConn.Click += new System.EventHandler(this.ButtonCloseConn_Click);
            // 
            // closeConnection
            // 
            this.closeConnection.Interval = 10000;
            this.closeConnection.Tick += new System.EventHandler(this.CloseConnection_Tick);
            // 
            // enableAutoLogout
            // 
            this.enableAutoLogout.AutoSize = true;
            this.enableAutoLogout.Checked = true;
            this.enableAutoLogout.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableAutoLogout.Location = new System.Drawing.Point(512, 131);
            this.enableAutoLogout.Name = "enableAutoLogout";
            this.enableAutoLogout.Size = new System.Drawing.Size(80, 17);
            this.enableAutoLogout.TabIndex = 24;
            this.enableAutoLogout.Text = "Countdown";
            this.enableAutoLogout.UseVisualStyleBackColor = true;
            // 
            // minToCloseCon
            // 
            this.minToCloseCon.Location = new System.Drawing.Point(598, 128);
            this.minToCloseCon.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.minToCloseCon.Name = "minToCloseCon";
            this.minToCloseCon.Size = new System.Drawing.Size(75, 20);
            this.minToCloseCon.TabIndex = 25;
            this.minToCloseCon.Value = new decimal(new int[] {
            7200,
            0,
            0,
            0});
            this.minToCloseCon.ValueChanged += new System.EventHandler(this.minToCloseCon_ValueChanged);
            // 
            // minLabel
            // 
            this.minLabel.AutoSize = true;
            this.minLabel.Location = new System.Drawing.Point(679, 130);
            this.minLabel.Name = "minLabel";
            this.minLabel.Size = new System.Drawing.Size(24, 13);
            this.minLabel.TabIndex = 26;
            this.minLabel.Text = "sec";
            this.minLabel.Click += new System.EventHandler(this.minLabel_Click);
            // 
            // countdown
            // 
            this.countdown.Interval = 1000;
            this.countdown.Tick += new System.EventHandler(this.Countdown_Tick);
            // 
            // tasterHost
            // 
            this.tasterHost.Location = new System.Drawing.Point(124, 88);
            this.tasterHost.Name = "tasterHost";
            this.tasterHost.Size = new System.Drawing.Size(104, 20);
            this.tasterHost.TabIndex = 27;
            this.tasterHost.Text = "localhost";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.veriStandRadioButton);
            this.panel1.Controls.Add(this.examRadioButton);
            this.panel1.Location = new System.Drawing.Point(123, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(104, 45);
            this.panel1.TabIndex = 28;
            // 
            // veriStandRadioButton
            // 
            this.veriStandRadioButton.AutoSize = true;
            this.veriStandRadioButton.Location = new System.Drawing.Point(18, 25);
            this.veriStandRadioButton.Name = "veriStandRadioButton";
            this.veriStandRadioButton.Size = new System.Drawing.Size(71, 17);
            this.veriStandRadioButton.TabIndex = 1;
            this.veriStandRadioButton.Text = "VeriStand";
            this.veriStandRadioButton.UseVisualStyleBackColor = true;
            // 
            // examRadioButton
            // 
            this.examRadioButton.AutoSize = true;
            this.examRadioButton.Checked = true;
            this.examRadioButton.Location = new System.Drawing.Point(18, 4);
            this.examRadioButton.Name = "examRadioButton";
            this.examRadioButton.Size = new System.Drawing.Size(55, 17);
            this.examRadioButton.TabIndex = 0;
            this.examRadioButton.TabStop = true;
            this.examRadioButton.Text = "EXAM";
            this.examRadioButton.UseVisualStyleBackColor = true;
            // 
            // radioButtonAIRandom
            // 
            this.radioButtonAIRandom.AutoSize = true;
            this.radioButtonAIRandom.Location = new System.Drawing.Point(557, 98);
            this.radioButtonAIRandom.Name = "radioButtonAIRandom";
            this.radioButtonAIRandom.Size = new System.Drawing.Size(79, 17);
            this.radioButtonAIRandom.TabIndex = 29;
            this.radioButtonAIRandom.TabStop = true;
            this.radioButtonAIRandom.Text = "AI (random)";
            this.radioButtonAIRandom.UseVisualStyleBackColor = true;
            this.radioButtonAIRandom.CheckedChanged += new System.EventHandler(this.RadioButtonAIRandom_CheckedChanged);
            // 
            // radioButtonAISystematic
            // 
            this.radioButtonAISystematic.AutoSize = true;
            this.radioButtonAISystematic.Location = new System.Drawing.Point(660, 98);
            this.radioButtonAISystematic.Name = "radioButtonAISystematic";
            this.radioButtonAISystematic.Size = new System.Drawing.Size(93, 17);
            this.radioButtonAISystematic.TabIndex = 30;
            this.radioButtonAISystematic.TabStop = true;
            this.radioButtonAISystematic.Text = "AI (systematic)";
            this.radioButtonAISystematic.UseVisualStyleBackColor = true;
            this.radioButtonAISystematic.CheckedChanged += new System.EventHandler(this.RadioButtonAISystematic_CheckedChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.learningToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(884, 24);
            this.menuStrip1.TabIndex = 32;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // learningToolStripMenuItem
            // 
            this.learningToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.learningWindowToolStripMenuItem});
            this.learningToolStripMenuItem.Name = "learningToolStripMenuItem";
            this.learningToolStripMenuItem.Size = new System.Drawing.Size(30, 20);
            this.learningToolStripMenuItem.Text = "AI";
            // 
            // learningWindowToolStripMenuItem
            // 
            this.learningWindowToolStripMenuItem.Name = "learningWindowToolStripMenuItem";
            this.learningWindowToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.learningWindowToolStripMenuItem.Text = "Learning window";
            this.learningWindowToolStripMenuItem.Click += new System.EventHandler(this.learningWindowToolStripMenuItem_Click);
            // 
            // buttonPrtSc
            // 
            this.buttonPrtSc.Location = new System.Drawing.Point(423, 11);
            this.buttonPrtSc.Name = "buttonPrtSc";
            this.buttonPrtSc.Size = new System.Drawing.Size(77, 22);
            this.buttonPrtSc.TabIndex = 33;
            this.buttonPrtSc.Text = "Print Screen";
            this.buttonPrtSc.UseVisualStyleBackColor = true;
            this.buttonPrtSc.Click += new System.EventHandler(this.buttonPrtSc_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(3, 8);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(417, 22);
            this.statusStrip1.TabIndex = 34;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // groupBox1
            // 
            this.groupBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.groupBox1.Controls.Add(this.statusStrip1);
            this.groupBox1.Controls.Add(this.buttonPrtSc);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 539);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(884, 35);
            this.groupBox1.TabIndex = 35;
            this.groupBox1.TabStop = false;
            // 
            // radioButtonHeuristics
            // 
            this.radioButtonHeuristics.AutoSize = true;
            this.radioButtonHeuristics.Location = new System.Drawing.Point(469, 98);
            this.radioButtonHeuristics.Name = "radioButtonHeuristics";
            this.radioButtonHeuristics.Size = new System.Drawing.Size(71, 17);
            this.radioButtonHeuristics.TabIndex = 36;
            this.radioButtonHeuristics.TabStop = true;
            this.radioButtonHeuristics.Text = "Heuristics";
            this.radioButtonHeuristics.UseVisualStyleBackColor = true;
            this.radioButtonHeuristics.CheckedChanged += new System.EventHandler(this.RadioButtonHeuristics_CheckedChanged);
            // 
            // RunForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 574);
            this.Controls.Add(this.radioButtonHeuristics);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.radioButtonAISystematic);
            this.Controls.Add(this.radioButtonAIRandom);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tasterHost);
            this.Controls.Add(this.minLabel);
            this.Controls.Add(this.minToCloseCon);
            this.Controls.Add(this.enableAutoLogout);
            this.Controls.Add(this.radioButtonRelevances);
            this.Controls.Add(this.radioButtonSystematic);
            this.Controls.Add(this.radioButtonRandom);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.covCritComboBox);
            this.Controls.Add(this.buttonRunCond);
            this.Controls.Add(this.buttonViewTrace);
            this.Controls.Add(this.labelInterval);
            this.Controls.Add(this.trackBarInterval);
            this.Controls.Add(this.labelTraceCount);
            this.Controls.Add(this.buttonSaveTrace);
            this.Controls.Add(this.buttonLoadTrace);
            this.Controls.Add(this.buttonRunFromTrace);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.ButtonCloseConn);
            this.Controls.Add(this.buttonInitAdaptor);
            this.Controls.Add(this.buttonStep);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.menuStrip1);
            this.MinimumSize = new System.Drawing.Size(892, 480);
            this.Name = "RunForm";
            this.Text = "Run test";
            this.Load += new System.EventHandler(this.RunForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minToCloseCon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.Button buttonStep;
        private System.Windows.Forms.Timer timerAnimation;
        private System.Windows.Forms.Button buttonInitAdaptor;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Button buttonRunFromTrace;
        private System.Windows.Forms.Button buttonLoadTrace;
        private System.Windows.Forms.Button buttonSaveTrace;
        private System.Windows.Forms.Label labelTraceCount;
        private System.Windows.Forms.TrackBar trackBarInterval;
        private System.Windows.Forms.Label labelInterval;
        private System.Windows.Forms.Button buttonViewTrace;
        private System.Windows.Forms.Button buttonRunCond;
        private System.Windows.Forms.ComboBox covCritComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButtonRandom;
        private System.Windows.Forms.RadioButton radioButtonSystematic;
        private System.Windows.Forms.RadioButton radioButtonRelevances;
        private System.Windows.Forms.Button ButtonCloseConn;
        private System.Windows.Forms.Timer closeConnection;
        private System.Windows.Forms.CheckBox enableAutoLogout;
        private System.Windows.Forms.NumericUpDown minToCloseCon;
        private System.Windows.Forms.Label minLabel;
        private System.Windows.Forms.Timer countdown;
        private System.Windows.Forms.TextBox tasterHost;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton veriStandRadioButton;
        private System.Windows.Forms.RadioButton examRadioButton;
        private System.Windows.Forms.RadioButton radioButtonAIRandom;
        private System.Windows.Forms.RadioButton radioButtonAISystematic;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem learningToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem learningWindowToolStripMenuItem;
        private System.Windows.Forms.Button buttonPrtSc;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonHeuristics;
    }
}
