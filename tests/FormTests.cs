using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TASysTest.Tests
{
    public class FormTests
    {
        // Two templates without Execute, so a run goes on until it is stopped
        private const string Model = @"<nta><declaration>int x = 0;</declaration>
<template><name>A</name><location id='a0' x='0' y='0'><name>a0</name></location><location id='a1' x='100' y='0'><name>a1</name></location>
<init ref='a0'/><transition><source ref='a0'/><target ref='a1'/><label kind='assignment'>x = x + 1</label></transition>
<transition><source ref='a1'/><target ref='a0'/></transition></template>
<template><name>B</name><location id='b0' x='0' y='0'><name>b0</name></location><location id='b1' x='0' y='100'><name>b1</name></location>
<init ref='b0'/><transition><source ref='b0'/><target ref='b1'/></transition><transition><source ref='b1'/><target ref='b0'/></transition></template>
<system>P1 = A();
P2 = B();
system P1, P2;</system></nta>";

        private static RunForm NewForm(bool connect)
        {
            var path = Path.Combine(Path.GetTempPath(), "FormTestsModel.xml");
            File.WriteAllText(path, Model);
            var form = new RunForm(Program.Load(path));
            Set(form, "trackBarInterval", "Value", 100);
            if (connect)
            {
                Set(form, "examRadioButton", "Checked", false);
                Call(form, "buttonInitAdaptor_Click");
                Pump(() => Field<Button>(form, "buttonRun").Enabled);
            }
            return form;
        }

        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        private static void Set(object o, string field, string property, object value)
        {
            var c = Field<object>(o, field);
            c.GetType().GetProperty(property).SetValue(c, value);
        }

        private static void Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(o, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });

        private static void Click(TAPanel panel, MouseButtons button) =>
            Call(panel, "OnMouseClick", new MouseEventArgs(button, 1, 5, 5, 0));

        private static void Pump(Func<bool> done, int ms = 20000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

#pragma warning disable 0649 // filled in by mallinfo2
        private struct MallInfo2 { public UIntPtr arena, ordblks, smblks, hblks, hblkhd, usmblks, fsmblks, uordblks, fordblks, keepcost; }
#pragma warning restore 0649

        [DllImport("libc")]
        private static extern MallInfo2 mallinfo2();

        // bytes malloc has handed out and not had back: GDI+ keeps bitmaps there
        private static long Allocated()
        {
            var m = mallinfo2();
            return (long)m.hblkhd + (long)m.uordblks;
        }

        private static bool Idle(RunForm form) => Field<ComboBox>(form, "covCritComboBox").Enabled;

        private static void RunUntil(RunForm form, Func<bool> done)
        {
            Set(form, "enableAutoLogout", "Checked", false);
            Call(form, "ButtonRun_Click");
            Pump(done);
            Call(form, "buttonStop_Click");
            Pump(() => Idle(form));
        }

        // Runs the trace, answering the question dialog (shown by the worker) once it is up; gives the GIFs written
        private static string[] RunTrace(RunForm form, DialogResult answer, string n)
        {
            var before = Directory.GetFiles("Screens", "*.gif");
            var log = Field<TextBox>(form, "textBoxLog");
            log.Text = "";
            Call(form, "buttonRunFromTrace_Click");
            Pump(() =>
            {
                var qd = Application.OpenForms.OfType<QuestionDialog>().FirstOrDefault();
                if (qd != null && qd.IsHandleCreated)
                    qd.BeginInvoke((Action)(() => { if (qd.Visible) { qd.value.Text = n; qd.DialogResult = answer; } }));
                return log.Text.StartsWith("Stopped!");
            }, 60000);
            return Directory.GetFiles("Screens", "*.gif").Except(before).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void ClickingAPanelZoomsItAndASecondClickBringsTheGridBack()
        {
            using (var form = NewForm(false))
            {
                var panels = Field<List<TAPanel>>(form, "_panelsToUpdate");
                var grid = Field<TableLayoutPanel>(form, "tlp");
                Click(panels[1], MouseButtons.Right);
                Call(form, "timerAnimation_Tick");
                Assert.Contains(grid, form.Controls.Cast<Control>());

                Click(panels[1], MouseButtons.Left);
                Call(form, "timerAnimation_Tick");
                var zoomed = Field<TAPanel>(form, "zoomedPanel");
                Assert.DoesNotContain(grid, form.Controls.Cast<Control>());
                Assert.Same(zoomed.Parent, form.Controls.OfType<TableLayoutPanel>().Single());
                Assert.Single(zoomed.Parent.Controls);
                Assert.Equal("B", zoomed.DisplayTemplate.Name);

                Click(zoomed, MouseButtons.Left);
                Call(form, "timerAnimation_Tick");
                Assert.Same(grid, form.Controls.OfType<TableLayoutPanel>().Single());
            }
        }

        [Fact]
        public void CountdownStopsTheRunAfterItsSecondsOnlyWhenChecked()
        {
            using (var form = NewForm(true))
            {
                var closeConnection = Field<System.Windows.Forms.Timer>(form, "closeConnection");
                var seconds = Field<NumericUpDown>(form, "minToCloseCon");
                seconds.Value = 2;
                Set(form, "enableAutoLogout", "Checked", false);
                Call(form, "ButtonRun_Click");
                Assert.False(closeConnection.Enabled);
                Call(form, "buttonStop_Click");
                Pump(() => Idle(form));

                Set(form, "enableAutoLogout", "Checked", true);
                var started = DateTime.Now;
                Call(form, "ButtonRun_Click");
                Assert.True(closeConnection.Enabled);
                Assert.Equal(2000, closeConnection.Interval);
                Assert.False(seconds.Enabled);
                Pump(() => seconds.Value == 1 && Field<bool>(form, "_runTest"));
                Pump(() => Idle(form));
                Assert.InRange((DateTime.Now - started).TotalSeconds, 1.8, 8);
                Assert.False(Field<bool>(form, "_runTest"));
                Assert.False(closeConnection.Enabled);
                Assert.False(Field<System.Windows.Forms.Timer>(form, "countdown").Enabled);
                Assert.Equal(2, seconds.Value);
                Assert.True(seconds.Enabled);
            }
        }

        [Fact]
        public void ViewTraceListsTheStepsAndRunTraceWritesAGifOfTheLastNSteps()
        {
            using (var form = NewForm(true))
            {
                var runtime = Field<TARuntime>(form, "_runtime");
                RunUntil(form, () => runtime.TraceLog.Count >= 5);
                var trace = runtime.TraceLog.CompleteTrace.TraceLines;
                var end = runtime.TemplateInstances.Select(t => t.ActiveNode).ToArray();

                Call(form, "ButtonViewTrace_Click");
                var view = Application.OpenForms.OfType<TraceViewForm>().Single();
                var list = view.Controls.OfType<ListView>().Single();
                Assert.Equal(new[] { "Time", "Event", "x" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                Assert.Equal(trace.Select(l => l.EventString), list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.Equal("Zero step", list.Items[0].SubItems[1].Text);
                view.Close();

                Assert.Empty(RunTrace(form, DialogResult.No, "3"));
                Assert.Equal(end, runtime.TemplateInstances.Select(t => t.ActiveNode));

                var gifs = RunTrace(form, DialogResult.Yes, "3");
                Assert.Equal(2, gifs.Length);
                Assert.EndsWith("_GIF_A.gif", gifs[0]);
                foreach (var gif in gifs)
                    using (var image = Image.FromFile(gif))
                        Assert.Equal(3, image.GetFrameCount(FrameDimension.Time));

                // a frame's full HD bitmap is freed once the GIF has copied it, none is left waiting for the finalizer
                var panel = Field<List<TAPanel>>(form, "_panelsToUpdate")[0];
                panel.createGif(Path.Combine(Path.GetTempPath(), "FormTestsFrames"));
                GC.Collect();
                GC.WaitForPendingFinalizers();
                for (var i = 0; i < 3; i++)
                    panel.gifAddFrame();
                var held = Allocated();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                var freed = held - Allocated();
                Assert.True(freed < 4000000, $"the finalizer freed {freed} bytes");
                panel.disposeGif();
            }
        }

        [Fact]
        public void PrintScreenWritesAPictureOfEachTemplate()
        {
            using (var form = NewForm(false))
            {
                var before = Directory.GetFiles("Screens", "*.png");
                Call(form, "buttonPrtSc_Click");
                var pngs = Directory.GetFiles("Screens", "*.png").Except(before).OrderBy(f => f).ToArray();
                Assert.Equal(2, pngs.Length);
                Assert.EndsWith("_B.png", pngs[1]);
                using (var image = Image.FromFile(pngs[0]))
                    Assert.Equal(1920, image.Width);
            }
        }

        [Fact]
        public void LearningWindowSetsTheRuntimeShowsAgainAndShowsTheRunningTime()
        {
            using (var form = NewForm(true))
            {
                var runtime = Field<TARuntime>(form, "_runtime");
                var learning = Field<LearningForm>(form, "_learningForm");
                Call(form, "learningWindowToolStripMenuItem_Click");
                Assert.True(learning.Visible);
                var boxes = learning.Controls.OfType<ComboBox>().ToArray();
                boxes[0].SelectedIndex = (int)TrainerType.Ranking;
                boxes[1].SelectedIndex = 1;
                foreach (var check in learning.Controls.OfType<CheckBox>())
                    check.Checked = true;
                Assert.Equal(TrainerType.Ranking, runtime.MLtype);
                Assert.Equal((StatisticType)1, runtime.statisticType);
                Assert.True(runtime.createModel);
                Assert.True(runtime.learning);

                learning.Close();
                Pump(() => !learning.Visible);
                Call(form, "learningWindowToolStripMenuItem_Click");
                Assert.True(learning.Visible);

                var time = learning.Controls.OfType<Label>().Last();
                RunUntil(form, () => learning.run && time.Text.StartsWith("Running time: 0.") && time.Text != "Running time: 0.0 s");
                Assert.False(learning.run);
            }
        }
    }
}
