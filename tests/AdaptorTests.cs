/*
 * Runs the Model through TARuntime against each adaptor. The tests check what the adaptor logs,
 * the values the runtime's variables take and, for EXAM, the messages the peer prints. The EXAM
 * test starts ExamExecutor as a separate process on a free port, collects its standard output and
 * checks the messages after stopping it. The VeriStand test reads channel x through the VeriStand
 * client API on localhost, and the last test connects to a port with nothing listening.
 * LoadRuntime goes through Program.Load, which also saves the temporary model's path as ModelPath.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using NationalInstruments.VeriStand.ClientAPI;
using TASysTest.Properties;
using Xunit;

namespace TASysTest.Tests
{
    public class AdaptorTests
    {
        // a -> b assigns x a value longer than the read command and calls the system under test, b -> c enters an invariant that x breaks
        private const string Model = @"<nta><declaration>int x = 0;</declaration><template><name>T</name><declaration></declaration>
<location id=""a"" x=""0"" y=""0""><name>a</name></location><location id=""b"" x=""0"" y=""0""><name>b</name></location>
<location id=""c"" x=""0"" y=""0""><name>c</name><label kind=""invariant"">x &lt; 1</label></location><init ref=""a""/>
<transition><source ref=""a""/><target ref=""b""/><label kind=""assignment"">x = x + 1000000,
Execute(/* Obj.method(1) */)</label></transition>
<transition><source ref=""b""/><target ref=""c""/></transition></template>
<system>P = T();
system P;</system></nta>";

        private static TARuntime LoadRuntime()
        {
            var path = Path.Combine(Path.GetTempPath(), "AdaptorTests.xml");
            File.WriteAllText(path, Model);
            var runtime = new TARuntime(Program.Load(path));
            // FunctionCall sends Execute to Lists.currentRuntime, so each test points it at its
            // own runtime.
            Lists.currentRuntime = runtime;
            return runtime;
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released for the
            // test to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task ExamPeerReceivesAliasedCallsVariablesFailureAndStop()
        {
            var port = FreePort();
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var exe = Path.Combine(dir, "ExamExecutor.exe");
            var args = port + " \"" + Path.Combine(dir, "aliases.txt") + "\"";
            // On Mono the executable is started through the mono command, with the exe path as its
            // first argument.
            var onMono = Type.GetType("Mono.Runtime") != null;
            var peer = new Process
            {
                StartInfo = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + args : args)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                }
            };
            var received = new List<string>();
            // The handler runs on another thread, hence the lock; each line is what the peer
            // printed on receiving a message.
            peer.OutputDataReceived += (s, e) => { if (e.Data != null) lock (received) received.Add(e.Data); };
            peer.Start();
            peer.BeginOutputReadLine();
            try
            {
                for (var i = 0; ; i++)
                {
                    // Tries to connect up to 101 times, 100 ms apart, until the peer accepts;
                    // after that the filter no longer matches and the SocketException fails the
                    // test. The probe closes at once, which the peer reads as 0 bytes before
                    // accepting again.
                    try { new TcpClient("127.0.0.1", port).Close(); break; }
                    catch (SocketException) when (i < 100) { System.Threading.Thread.Sleep(100); }
                }
                var runtime = LoadRuntime();
                Settings.Default.ExamPort = port;

                Assert.True(await runtime.StartAdaptor("localhost", true), runtime.Log);
                // The first step takes a -> b: x becomes 1000000 and Execute goes to the peer,
                // which answers every execute with 1.
                Assert.True(runtime.Step());
                Assert.Contains("Obj.method(1) was successfully executed.", runtime.Log);
                // x is set locally to 7, yet after the step it is 1000000 again: the value the
                // peer stored on write X and gave back for read X. That value breaks c's invariant
                // x < 1, so the step fails.
                runtime.allVariables["x"].Value = 7;
                Assert.False(runtime.Step());
                Assert.Equal(1000000, runtime.allVariables["x"].Value);
                Assert.True(await runtime.StopAdaptor(), runtime.Log);
            }
            finally
            {
                // WaitForExit without a timeout also waits until the redirected output has been
                // read to its end, so received is complete before the checks below.
                peer.Kill();
                peer.WaitForExit();
            }

            // The alias file turns Obj.method into RealObj.getInstance().realMethod and x into X,
            // as the expected messages show.
            Assert.Equal("load", received[0]);
            Assert.Contains("execute RealObj.getInstance().realMethod(1)", received);
            Assert.Contains("write X 1000000", received);
            Assert.Contains("read X", received);
            Assert.Contains("failure Invariant failed: x < 1", received);
            Assert.Equal("stop", received[received.Count - 1]);
        }

        [Fact]
        public async Task VeriStandMirrorsVariablesInChannelsAndLogsExecute()
        {
            var runtime = LoadRuntime();
            var channels = new Factory().GetIWorkspace2("localhost");
            // The asserts expect the step to start from the channel's 5 and to leave 5 + 1000000 =
            // 1000005 in both the channel and the runtime.
            channels.SetSingleChannelValue("x", 5);

            Assert.True(await runtime.StartAdaptor("localhost", false), runtime.Log);
            runtime.Step();

            double x;
            channels.GetSingleChannelValue("x", out x);
            Assert.Equal(1000005, x);
            Assert.Equal(1000005, runtime.allVariables["x"].Value);
            // The step's result is not checked; Execute is expected to leave only this error in
            // the log.
            Assert.Contains("Error when calling exam function: VeriStand has no methods to call", runtime.Log);
            Assert.True(await runtime.StopAdaptor(), runtime.Log);
        }

        [Fact]
        public async Task ConnectingToAbsentExamPeerFailsWithTheErrorInTheLog()
        {
            var runtime = LoadRuntime();
            // Just freed, so nothing listens on this port and the connection is refused.
            Settings.Default.ExamPort = FreePort();

            Assert.False(await runtime.StartAdaptor("localhost", true));
            Assert.Contains("refused", runtime.Log);
        }
    }
}
