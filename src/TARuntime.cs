/*
 * Loads a network of timed-automaton templates from a system script and runs it step by step
 * against an external adaptor, either EXAM or VeriStand as chosen in StartAdaptor. The constructor
 * turns each script line into a template instance with renamed variable references, gathers global
 * and template-local variables into allVariables and loads a cache of per-edge histograms from
 * disk. Each Step reads variables from the adaptor, finds the enabled edges of every template,
 * picks one with the selected SearchStrategy, fires it together with its matching input ('?')
 * partner, applies assignments, records the trace and writes variables back. StartAdaptor has to
 * succeed before Reset, Step or StepFromTraceLine, because they all call the adaptor. Guards,
 * invariants and assignments are evaluated against the shared Lists.declaration, which every
 * caller sets to the owning template's declaration first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TASysTest.Adaptation;
using TASysTest.Properties;
using TASysTest.LearningModule;

namespace TASysTest
{
    public class TARuntime
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed runtime.
        /// </summary>
        public static TARuntime TARun;
        public TraceLogger TraceLog;

        private const string GlobalPrefix = "id0_";
        /// <summary>
        /// Null until StartAdaptor runs and again after StopAdaptor succeeds; Reset, Step,
        /// StepFromTraceLine, IsInvariantOk and ExecuteAdaptor all dereference it.
        /// </summary>
        private IAdaptor _adaptor;

        // Pseudo-Random number generator
        private Random r;
        /* Part Ensemble Solver */
        public MLmodel MLmodel;
        /// <summary>
        /// Built at the end of the constructor from the parsed TemplateInstances, and updated for
        /// each taken edge while qualityMeassure is set.
        /// </summary>
        public coverageStatistics coverageStats;

        /// <summary>
        /// Sliding window of edges taken while learning is on; once it holds MLDepth entries the
        /// oldest is removed, scored by compareWalk and written by saveWalk.
        /// </summary>
        private Queue<TemplateAndEdge> LastxEdges;
        /// <summary>
        /// Keyed by the IDs of every template's active node, each followed by a space; each value
        /// holds edge strings and their histograms for that combination of active nodes.
        /// </summary>
        private Dictionary<string, histogramCasheLine> histogramCache;

        // identifier counter
        private int _gid;
        /// <summary>
        /// Always the inverse of clock_running: true while any template sits in an urgent or
        /// committed node.
        /// </summary>
        public bool stopClock { get; set; } = false;

        /// <summary>
        /// 0 selects node coverage and 1 edge coverage in CoverageCriteriaCheck; any other value
        /// makes the criterion count as satisfied.
        /// </summary>
        public int CoverageCriteriaSelected { get; set; }
        /// <summary>
        /// Decides how Step chooses the next edge and its sync partner; the constructor sets
        /// Random.
        /// </summary>
        public StrategyType SearchStrategy { get; set; }
        public TrainerType MLtype { get; set; }
        public StatisticType statisticType { get; set; }

        /// <summary>
        /// Random picks uniformly, Systematic picks the least-taken edge, Relevances weights by
        /// Edge.Relevance, Heuristics picks the least-taken edge with the highest relevance, and
        /// the AI variants first ask MLmodel for an MLRelevance per edge, which MLmodel must be set
        /// for.
        /// </summary>
        public enum StrategyType
        {
            Random,
            Systematic,
            Relevances,
            Heuristics,
            AIRandom,
            AISystematic
        }

        // template initialisation
        public List<Template> TemplateInstances = new List<Template>();
        /// <summary>
        /// Global variables keep their declared names and template locals are stored as "id" +
        /// instance id + name; Dictionary.Add throws on a repeated key.
        /// </summary>
        public Dictionary<string, Variable> allVariables = new Dictionary<string, Variable>();
        /// <summary>
        /// Maps an edge waiting on a random delay to its deadline in (int)Heartbeat.MonotoneTime
        /// units; Step returns early until that deadline passes. Keys compare by reference and are
        /// only read back through ElementAt(0).
        /// </summary>
        private Dictionary<TemplateAndEdge, int> edgeWithRandomTime = new Dictionary<TemplateAndEdge, int>();
        /// <summary>
        /// Same as edgeWithRandomTime, but for input partner edges of a synchronisation; Step moves
        /// an entry from here into edgeWithRandomTime at the start of each pass.
        /// </summary>
        private Dictionary<TemplateAndEdge, int> edgeWithRandomTimeSync = new Dictionary<TemplateAndEdge, int>();

        // structure for controling flag
        private bool stopRun = false;

        /// <summary>
        /// Cleared at the start of Step and StepFromTraceLine and appended to during the run.
        /// </summary>
        public string Log = string.Empty;
        /* Part Ensemble Solver */
        public int kolo = 1;

        /// <summary>
        /// Length of the learning window, and the divisor for the average relevance in compareWalk.
        /// </summary>
        private int MLDepth = 4;
        public bool learning = false; // atribut turning on/off MLdata collecting
        /// <summary>
        /// When true, each taken edge and each sync partner is added to coverageStats.
        /// </summary>
        public bool qualityMeassure = true;
        /// <summary>
        /// Counts every edge taken, a sync partner included; Reset sets it to zero and compareWalk
        /// divides by it.
        /// </summary>
        public int stepsCount = 0;
        /// <summary>
        /// saveWalk appends one line per scored edge to this relative path.
        /// </summary>
        private string filePath = "Data/LearningData.txt";
        /*************************/

        /* Run by steps control*/
        public bool StepWithCondition = false;

        public bool createModel = false;

        /// <summary>
        /// Pairs an enabled edge with its template and with the indexes used in the trace:
        /// TemplateIndex into TemplateInstances and EdgeIndex into the active node's OutEdges at
        /// the time the edge was collected. StepFromTraceLine replays these same indexes.
        /// </summary>
        class TemplateAndEdge
        {
            public readonly Template Template;
            public readonly Edge Edge;
            public readonly int TemplateIndex, EdgeIndex;

            public TemplateAndEdge(Template t, Edge e, int templateIndex, int edgeIndex)
            {
                Template = t;
                Edge = e;
                TemplateIndex = templateIndex;
                EdgeIndex = edgeIndex;
            }
        }


        /// <summary>
        /// The order matters: script lines are parsed first, which fills TemplateInstances and the
        /// template-local variables, then the globals, directories and histogram cache are set up,
        /// and coverageStats is built last from the final instance list.
        /// </summary>
        public TARuntime(TASystem syst)
        {
            TARun = this;

            CoverageCriteriaSelected = 0; // Node coverage
            SearchStrategy = StrategyType.Random;
            r = new Random();
            LastxEdges = new Queue<TemplateAndEdge>() { };

            // Each "\n" is turned into Environment.NewLine before splitting, so LF and CRLF
            // scripts both split into lines; any leftover '\r' is removed by the Trim in
            // ParseSystLine.
            foreach (var line in syst.Script.Replace("\n", Environment.NewLine).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                ParseSystLine(line, syst);
            }

            // Globals are added after the template locals that writeTemplateVars stored during
            // parsing.
            FillAllVars();
            TraceLog = new TraceLogger();

            // All of these directories are relative to the working directory; CreateDirectory does
            // nothing for one that already exists.
            Directory.CreateDirectory("Models/Regression/OnlineGradient");
            Directory.CreateDirectory("Models/Regression/Poisson");
            Directory.CreateDirectory("Models/Regression/Sdca");
            Directory.CreateDirectory("Models/Classification");
            Directory.CreateDirectory("Models/Ranking");
            Directory.CreateDirectory("Data");
            Directory.CreateDirectory("Screens");

            histogramCache = new Dictionary<string, histogramCasheLine>();

            // The cache file is named after the model file, placed under Data with
            // ".histogramData" appended; for a ModelPath of models/sys.xml this gives
            // Data/sys.xml.histogramData.
            var path = "Data/" + Path.GetFileName(Settings.Default.ModelPath);

            path += ".histogramData";

            if (File.Exists(path))
            {

                using (StreamReader sr = new StreamReader(path))
                {
                    while (!sr.EndOfStream)
                    {
                        // Each line is expected to hold the key, a colon, the edge string and ten
                        // integers, all separated by single spaces, which is the form
                        // ComputeHistograms appends. A line with fewer fields or a non-integer
                        // value throws here.
                        var line = sr.ReadLine();
                        var splitLine = line.Split(':');
                        var splitAgain = splitLine[1].Split(' ');
                        int[] data = new int[10];
                        for (int i = 0; i < 10; i++)
                        {
                            data[i] = int.Parse(splitAgain[i + 1]);
                        }
                        // The first line for a key creates its cache entry and later lines with
                        // the same key are added to it.
                        if (!histogramCache.ContainsKey(splitLine[0]))
                        {
                            histogramCache[splitLine[0]] = new histogramCasheLine(splitAgain[0], data);
                        }
                        else
                        {

                            histogramCache[splitLine[0]].Add(splitAgain[0], data);
                        }
                    }
                }
            }
            else
            {
                // Without a cache file only the directory is ensured; the file is created by the
                // first append in ComputeHistograms.
                if (!Directory.Exists(Path.GetDirectoryName(path)) && !string.IsNullOrWhiteSpace(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
            }
            
            coverageStats = new coverageStatistics(TemplateInstances);

        }

        /// <summary>
        /// Variable names are copied before the adaptor is created, because the VeriStand adaptor
        /// is built from them while EXAM only needs the host and port setting. The connection is
        /// opened on a pool thread; any exception is written to Log and reported as false.
        /// </summary>
        public async Task<bool> StartAdaptor(string host, bool useExam)
        {
            string[] varNames = new string[allVariables.Keys.Count];
            allVariables.Keys.CopyTo(varNames, 0);
            Log = string.Empty;

            if (useExam)
                _adaptor = new EXAMAdaptor(host, Settings.Default.ExamPort);
            else
                _adaptor = new VeriStandAdaptor(host, varNames);
            try
            {
                await Task.Run(() => _adaptor.InitializeConnection());
                return true;
            }
            catch (Exception ex)
            {
                Log += ex.Message;
                return false;
            }
        }

        /// <summary>
        /// _adaptor is cleared only when FinalizeConnection succeeds; on failure the adaptor is
        /// kept and the message is appended to Log.
        /// </summary>
        public async Task<bool> StopAdaptor()
        {
            try
            {
                await Task.Run(() => _adaptor.FinalizeConnection());
                _adaptor = null;
                return true;
            }
            catch (Exception ex)
            {
                Log += "Can't stop connection to adaptor!" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Copies every global declaration into allVariables; running it twice throws because the
        /// keys already exist.
        /// </summary>
        public void FillAllVars()
        {
            foreach (var k in Lists.globalDeclaration.variables.Keys)
                allVariables.Add(k, Lists.globalDeclaration.variables[k]);
        }
        
        /// <summary>
        /// For instance id 3 and a local variable x the key becomes "id3x".
        /// </summary>
        public void writeTemplateVars(Template template, int id)
        {
            foreach (var k in template.declaration.variables.Keys)
                allVariables.Add("id" + id.ToString() + k, template.declaration.variables[k]);
        }

        /// <summary>
        /// Publishes the node's invariant text and the template's declaration in Lists before
        /// evaluating, so the expression resolves names in that template's scope. A null invariant
        /// always passes. A failure is logged and reported to the adaptor, and a
        /// MissingMethodException from that report is ignored.
        /// </summary>
        public bool IsInvariantOk(Expression invariant, Node ActiveNode, Template t)
        {
            Lists.currentInvariantInString = ActiveNode.Invariant;
            Lists.declaration = t.declaration;
            bool isOk;
            if (invariant == null)
                isOk = true;
            else 
                isOk = Convert.ToBoolean(invariant.Evaluate());

            if (!isOk)
            {
                var s = "Invariant failed: " + ActiveNode.Invariant;
                Log += s + Environment.NewLine;
                try
                {
                    _adaptor.Failure(s);
                }
                catch (MissingMethodException) { }
            }

            // Only the invariant text is cleared afterwards; Lists.declaration keeps the
            // template's declaration.
            Lists.currentInvariantInString = "";

            return isOk;
        }
        
        /// <summary>
        /// Returns every template to its initial node, restores each variable's initial value,
        /// writes those values to the adaptor and reads them back, then clears the trace, counters
        /// and pending timed edges. It needs a connected adaptor.
        /// </summary>
        public void Reset()
        {
            foreach (var t in TemplateInstances)
            {
                t.ActiveNode = t.InitialNode;
                t.CoverageCheckInit();
            }

            foreach (var v in allVariables.Values)
                v.SetInitValue();

            TraceLog = new TraceLogger();
            stopRun = false;
            _adaptor.WriteVariables(allVariables);
            _adaptor.ReadVariables(allVariables);
            coverageStats.clear();
            stepsCount = 0;
            // Both counters are cleared together because they decide whether the clocks run in
            // Step.
            numberOfUrgentStates = numberOfCommittedStates = 0;
            edgeWithRandomTime.Clear();
            edgeWithRandomTimeSync.Clear();
            LastxEdges.Clear();
        }

        /// <summary>
        /// Unlike Reset, only the active nodes change; variables, counters and coverage are left as
        /// they are.
        /// </summary>
        public void ResetActiveNodes()
        {
            foreach (var t in TemplateInstances)
                t.ActiveNode = t.InitialNode;
        }

        /// <summary>
        /// Counts templates that entered an urgent node and have not left it yet;
        /// numberOfCommittedStates is raised on entering a committed node and lowered when a
        /// committed template is chosen to move.
        /// </summary>
        int numberOfUrgentStates = 0;
        int numberOfCommittedStates = 0;
        /// <summary>
        /// When true, Step advances every clock variable by one at its end.
        /// </summary>
        bool clock_running = true;
        /// <summary>
        /// Returns false when a run was stopped, on a deadlock, on a failed invariant, or when
        /// StepWithCondition is set and the coverage criterion is met; returns true otherwise,
        /// including when it only scheduled or is waiting for a random delay. At most one edge,
        /// plus its sync partner, is taken per call.
        /// </summary>
        public bool Step()
        {
            if (stopRun) return false;
            bool createEdge = false;
            bool committedState = false;
            bool stepCondition = true;
            bool edgeHandled = false;
            Log = string.Empty;

            // Read internal clocks information
            _adaptor.ReadVariables(allVariables);

            // edgesToTake gets enabled edges that are not inputs, syncEdgesToTake gets enabled
            // input ('?') edges, and takingEdges lists every enabled edge per template for the
            // committed-node handling below.
            List<TemplateAndEdge> edgesToTake = new List<TemplateAndEdge>();
            List<TemplateAndEdge> syncEdgesToTake = new List<TemplateAndEdge>();

            Dictionary<Template, List<TemplateAndEdge>> takingEdges = new
                Dictionary<Template, List<TemplateAndEdge>>();

            for (var i = 0; i < TemplateInstances.Count; i++)
            {
                var template = TemplateInstances[i];

                Log += "Template " + template + " is in node " + template.ActiveNode + Environment.NewLine;
                for (var j = 0; j < template.ActiveNode.OutEdges.Count; j++)
                {
                    var edge = template.ActiveNode.OutEdges[j];

                    bool isOk = true;
                    // Guards are evaluated in the scope of the template that owns the edge.
                    Lists.declaration = template.declaration;
                    if (edge.guard != null)
                    {
                        Lists.currentInvariantInString = edge.Guard;
                        isOk = Convert.ToBoolean(edge.guard.Evaluate());
                    }

                    // This line is logged for every outgoing edge, whether or not its guard holds.
                    Log += "Can go to node " + edge.Target + Environment.NewLine;

                    // The indexes i and j are stored so the trace can later replay this exact
                    // edge.
                    var templateAndEdge = new TemplateAndEdge(template, edge, i, j);

                    if (isOk && takingEdges.ContainsKey(template))
                    {
                        takingEdges[template].Add(templateAndEdge);

                    }
                    else if (isOk)
                    {
                        takingEdges[template] = new List<TemplateAndEdge>();
                        takingEdges[template].Add(templateAndEdge);
                    }

                    // Input edges never go into edgesToTake; they can only fire as the partner of
                    // a matching output edge.
                    if (edge.Sync.EndsWith("?"))
                    {
                        if (isOk) syncEdgesToTake.Add(templateAndEdge);
                        continue;
                    }
                    if (isOk && !edge.Sync.EndsWith("?")) edgesToTake.Add(templateAndEdge);
                }
            }

            // taking sync edges if they exist and updating the intenal clocks
            if (numberOfCommittedStates + numberOfUrgentStates > 0)
            {
                // The clocks stop while any template is still in an urgent or committed node from
                // an earlier step.
                this.clock_running = false;
                this.stopClock = true;
            }
            else
            {
                this.clock_running = true;
                this.stopClock = false;
            }

            // Each enabled input "c?" allows the output "c!", and the added empty string keeps
            // edges without a sync; with only "go?" enabled, an edge synced on "stop!" is removed.
            var allowedSyncs = syncEdgesToTake.Where(ctae => ctae.Edge.Sync != string.Empty).Select(ctae => ctae.Edge.Sync.Replace("?", "!")).ToList();
            allowedSyncs.Add(string.Empty);

            // After this, every output edge left has an enabled input with the same channel,
            // unless trailing spaces make the strings differ.
            edgesToTake.RemoveAll(e => !allowedSyncs.Contains(e.Edge.Sync));

            // A pass either takes an edge and breaks out, skips back with continue to choose
            // again, or returns; pending timed edges keep the loop going even when nothing else is
            // enabled.
            while (edgesToTake.Count > 0 || edgeWithRandomTimeSync.Count > 0 || edgeWithRandomTime.Count > 0)
            {
                string sourceName = "";
                string targetName = "";
                Edge e = null;
                TemplateAndEdge removeEdge = null;

                /* A synchronizing pair is still waiting for its random time: its input edge is taken as a timed edge */
                if (edgeWithRandomTimeSync.Count > 0)
                {
                    // The pending partner keeps its deadline but is moved into edgeWithRandomTime,
                    // where the timing check further down reads it.
                    var pending = edgeWithRandomTimeSync.ElementAt(0);
                    edgeWithRandomTime.Add(pending.Key, pending.Value);
                    edgeWithRandomTimeSync.Remove(pending.Key);
                }

                /* No edge is enabled, only the timed edge is waiting */
                if (edgesToTake.Count == 0) edgesToTake.Add(edgeWithRandomTime.ElementAt(0).Key);

                // Sets Edge.histogram on every outgoing edge of the active nodes, which the AI
                // strategies pass to the model.
                ComputeHistograms(ref edgesToTake, ref syncEdgesToTake);

                /* SearchStategy to pick next template and edge */
                switch (SearchStrategy)
                {
                    // For each candidate the count compared is the smaller of its own takeCount
                    // and its least-taken partner's; on a tie the first candidate wins.
                    case StrategyType.Systematic:
                        removeEdge = edgesToTake[FindLowestEdgeTakeCount(edgesToTake, syncEdgesToTake)];
                        break;
                    // ExtendAllowedEdges adds copies to edgesToTake itself, so a uniform pick
                    // becomes weighted by relevance, and the copies stay in the list for later
                    // passes.
                    case StrategyType.Relevances:
                        ExtendAllowedEdges(ref edgesToTake);
                        removeEdge = edgesToTake[r.Next(edgesToTake.Count)];
                        break;
                    // Keeps the candidates whose paired take count equals the minimum and takes
                    // the one with the highest Relevance; OrderByDescending is stable, so ties
                    // keep list order.
                    case StrategyType.Heuristics:
                        int minTakeCount = FindLowestEdgeTakeCountNumber(edgesToTake, syncEdgesToTake);
                        removeEdge = ((edgesToTake.Where(te => FindLowestEdgeTakeCountNumber(new List<TemplateAndEdge> { te }, syncEdgesToTake) == minTakeCount).OrderByDescending(te => te.Edge.Relevance)).ToArray())[0];
                        break;
                    // Each candidate's MLRelevance is set from the model's prediction and the list
                    // is then weighted by it like in Relevances.
                    case StrategyType.AIRandom:

                        CompareEdges(ref edgesToTake);
                        ExtendAllowedEdgesML(ref edgesToTake);
                        removeEdge = edgesToTake[r.Next(edgesToTake.Count)];
                        break;
                    // Takes the first candidate with the highest positive MLRelevance, or index 0
                    // when none is positive.
                    case StrategyType.AISystematic:

                        CompareEdges(ref edgesToTake);
                        removeEdge = edgesToTake[FindBest(ref edgesToTake)];
                        break;


                    // Random and any other value pick uniformly.
                    default:
                        removeEdge = edgesToTake[r.Next(edgesToTake.Count)];
                        break;
                }

                //Select committed state if exists
                if (numberOfCommittedStates > 0)
                {
                    // A template in a committed node overrides the strategy's choice: one random
                    // enabled edge of that template is tried, and if it is an input edge the
                    // template is passed over. If no committed template yields an edge, the
                    // unchanged counter reports a deadlock.
                    committedState = true;
                    var n = numberOfCommittedStates;
                    foreach (var template1 in takingEdges.Keys)
                    {
                        if (template1.ActiveNode.type == "committed")
                        {
                            if (takingEdges[template1].Count > 0)
                            {
                                takingEdges.TryGetValue(template1, out var templateAndEdges);
                                // Only a single random edge is tried for each committed template
                                // in a pass.
                                var et = templateAndEdges[r.Next(templateAndEdges.Count)];
                                if (et.Edge.Sync.EndsWith("?"))
                                    continue;
                                removeEdge = et;
                                edgesToTake.Remove(removeEdge);
                                takingEdges[template1].Remove(removeEdge);
                                numberOfCommittedStates--;
                                break;
                            }
                        }
                    }
                    // An unchanged counter means no committed template had a usable non-input
                    // edge.
                    if (numberOfCommittedStates == n)
                    {
                        Lists.deadlock = true;
                        Log = "deadlock";
                        return false;
                    }
                }


                // From here on e is the edge being taken; the timing branch below can replace it
                // with a pending timed edge.
                e = removeEdge.Edge;

                /* Change of output-edge to input-edge, method can not step now */
                if (e.Sync.EndsWith("!"))
                {
                    // An output "c!" needs an enabled input "c?"; the partner's text is trimmed
                    // before comparing, and if none exists the pass starts over.
                    string sync1 = e.Sync.Replace("!", "?");

                    // Check whether there is a sync-dependent edge
                    if (syncEdgesToTake.Where((cstae) => cstae.Edge.Sync.Trim() == sync1).ToList().Count == 0) continue;
                }

                /* check if elapsed time is necessary */
                if (numberOfUrgentStates == 0 && numberOfCommittedStates == 0 && !committedState)
                {
                    // Time is only allowed to pass while no template is urgent or committed and no
                    // committed edge was chosen in this step.
                    if (edgeWithRandomTime.Count > 0)
                    {
                        TemplateAndEdge te = edgeWithRandomTime.ElementAt(0).Key;
                        // Until the pending deadline is reached the step ends with true and
                        // nothing is taken; afterwards the waiting edge replaces the one chosen
                        // above.
                        if (edgeWithRandomTime[te] > (int)Heartbeat.MonotoneTime)
                            return true;
                        removeEdge = te;
                        e = te.Edge;
                        edgeWithRandomTime.Remove(te);
                    }
                    else
                    {
                        // An edge with randomTime is not taken now: it gets a deadline of now plus
                        // Random.Next(0, max), whose upper bound is exclusive, and the step
                        // returns. At time 1000 with maxTime 50 the deadline is between 1000 and
                        // 1049; a maxTime of -1 takes the bound from the maxRandomTime variable.
                        Random rnd = new Random();
                        if (e.randomTime != null)
                        {
                            createEdge = true;
                            if (e.randomTime.maxTime == -1) // maxTime attribute is not set
                            {
                                edgeWithRandomTime.Add(removeEdge, (int)Heartbeat.MonotoneTime + rnd.Next(0, allVariables["maxRandomTime"].Value));
                                return true;
                            }
                            else
                            {
                                edgeWithRandomTime.Add(removeEdge, (int)Heartbeat.MonotoneTime + rnd.Next(0, e.randomTime.maxTime));
                                return true;
                            }
                        }
                    }
                }

                // Lists.declaration is switched to the moving template so the invariant and
                // assignments below resolve in its scope.
                Lists.declaration = removeEdge.Template.declaration;
                e.takeCount++;


                // The template is moved before the check so IsInvariantOk sees the target node; on
                // failure it stays in the target node and the step returns false.
                var previousNode = removeEdge.Template.ActiveNode;
                removeEdge.Template.ActiveNode = removeEdge.Edge.Target;

                // Check if entered node caused assigned invariant to fail
                if (!IsInvariantOk(removeEdge.Template.ActiveNode.invariant, removeEdge.Template.ActiveNode, removeEdge.Template))
                    return false;

                //Committed state detected, it can only be entered if a step out of it is possible
                if (e.Target.type == "committed" && !CheckIfStepIsPossible(removeEdge.Template, e.Target))
                {
                    // Entering a committed node with no enabled way out is undone, including the
                    // takeCount; the edge is dropped from the candidates unless it starts in a
                    // committed node, and the choice is made again.
                    if (previousNode.type != "committed") edgesToTake.Remove(removeEdge);
                    removeEdge.Template.ActiveNode = previousNode;
                    e.takeCount--;
                    continue;
                }

                removeEdge.Template.ActiveNode = e.Target;

                // Entering an urgent or committed node stops the clocks and raises the matching
                // counter.
                if (removeEdge.Template.ActiveNode.type == "urgent" || removeEdge.Template.ActiveNode.type == "committed")
                {
                    this.clock_running = false;
                    this.stopClock = true;
                    if (removeEdge.Template.ActiveNode.type == "urgent")
                    {

                        numberOfUrgentStates++;
                    }
                    else
                    {
                        numberOfCommittedStates++;
                    }
                }

                // Only the urgent counter is lowered on leaving; the committed counter was already
                // lowered when the committed template was selected.
                if (previousNode.type == "urgent")
                {
                    numberOfUrgentStates--;
                }

                // Coverage is updated before the assignments run.
                removeEdge.Template.CoverageUpdate(e);
                if (qualityMeassure) coverageStats.add(removeEdge.Template.Name, e.Index);

                if (e.assign != null)
                {
                    // The assignment source text is split by line so the j-th line can be
                    // published while the j-th parsed assignment runs; ElementAtOrDefault gives
                    // null when there are fewer lines than assignments.
                    var assigns = e.Assign.Split('\n');
                    for (var j = 0; j < e.assign.Count; j++)
                    {
                        var assign = e.assign[j];
                        if (assign == null) continue;
                        assign.Declaration = removeEdge.Template.declaration;
                        // Each assignment evaluates in the declaration of the template that owns
                        // the edge.
                        Lists.currentInvariantInString = assigns.ElementAtOrDefault(j);

                        assign.Evaluate();
                    }
                    Lists.currentInvariantInString = "";
                }

                {
                    // The engine goes to next step, save trace info
                    sourceName = e.Source.Name != string.Empty ? e.Source.Name : e.Source.ToString();
                    // Nodes without a name are written using their ToString.
                    targetName = e.Target.Name != string.Empty ? e.Target.Name : e.Target.ToString();
                    var stepLog = string.Format("{0}[{1}] took the edge from {2} to {3}", removeEdge.Template.Name, removeEdge.TemplateIndex, sourceName, targetName);
                    // The partner indexes are saved as -1 here; if a sync partner fires,
                    // UpdateStep rewrites this step with them.
                    TraceLog.SaveStep(removeEdge.TemplateIndex, removeEdge.EdgeIndex, -1, -1, allVariables, stepLog);

                    if (learning)
                    {
                        // With MLDepth 4, the fourth enqueue removes the oldest edge, which is
                        // scored against the three still in the window and written by saveWalk.
                        LastxEdges.Enqueue(removeEdge);
                        if (LastxEdges.Count >= MLDepth)
                        {
                            var oldest = LastxEdges.Dequeue().Edge;
                            List<double> quality = compareWalk(LastxEdges, oldest);
                            saveWalk(oldest, quality);

                        }
                    }

                    // The queue keeps at most the four newest edge indexes and is updated under a
                    // lock on the queue object itself.
                    lock (removeEdge.Template.lastEdges)
                    {
                        if (removeEdge.Template.lastEdges.Count >= 4)
                        {
                            removeEdge.Template.lastEdges.Dequeue();
                        }
                        removeEdge.Template.lastEdges.Enqueue(removeEdge.Edge.Index);
                    }
                    stepsCount++;
                    // Step data is appended once per taken edge to a file whose name joins MLtype,
                    // statisticType and kolo after Data/results.
                    coverageStats.exportStepData("Data/results" + MLtype.ToString() + statisticType.ToString() + kolo.ToString() + ".txt", stepsCount);
                }

                // For an output edge ("c!") one enabled "c?" partner is chosen and fired; the loop
                // ends after one partner, or continues when the partner is rejected.
                while (e != null && e.Sync != string.Empty && !e.Sync.EndsWith("?"))  // Need to search for input sync-dependent
                {
                    TemplateAndEdge te;

                    var sync = e.Sync.Replace("!", "?");
                    // Only the partner's sync text is trimmed before comparing with the rebuilt
                    // channel name.
                    var s = (from cstae in syncEdgesToTake where cstae.Edge.Sync.Trim() == sync select cstae).ToList();

                    // Histograms are recomputed with the still-unchanged active nodes of the other
                    // templates, so the partners' histograms are current.
                    ComputeHistograms(ref edgesToTake, ref s);
                    switch (SearchStrategy)
                    {
                        case StrategyType.Systematic:
                            // Here the single-list overload gives the first partner with the
                            // lowest own takeCount, without pairing.
                            te = s[FindLowestEdgeTakeCount(s)];
                            break;
                        case StrategyType.Relevances:
                            te = s[r.Next(s.Count)];
                            break;
                        case StrategyType.Heuristics:
                            int minTakeCount = FindLowestEdgeTakeCountNumber(s);
                            // Partners are filtered by their own takeCount and ordered by
                            // Relevance; Relevances picks uniformly among partners without adding
                            // copies.
                            te = s.Where(se => se.Edge.takeCount == minTakeCount).OrderByDescending(se => se.Edge.Relevance).ToArray()[0];
                            break;
                        case StrategyType.AIRandom:

                            CompareEdges(ref s);
                            ExtendAllowedEdgesML(ref s);
                            te = s[r.Next(s.Count)];
                            break;
                        case StrategyType.AISystematic:

                            CompareEdges(ref s);
                            te = s[FindBest(ref s)];
                            break;

                        default:
                            te = s[r.Next(s.Count)];
                            break;
                    }

                    //Select committed state if exists
                    if (numberOfCommittedStates > 0)
                    {
                        // A partner that belongs to a committed template's enabled edges takes
                        // precedence; Contains succeeds because the same TemplateAndEdge object
                        // was added to both lists.
                        committedState = true;
                        var gotoNext = false;
                        foreach (var cse in s)
                        {
                            foreach (var template1 in takingEdges.Keys)
                            {
                                if (template1.ActiveNode.type == "committed")
                                {
                                    if (takingEdges[template1].Contains(cse))
                                    {
                                        te = cse;
                                        numberOfCommittedStates--;
                                        gotoNext = true;
                                        break;
                                    }
                                }
                            }

                            if (gotoNext) break;
                        }
                    }

                    /* check if elapsed time is necessary */
                    if (numberOfUrgentStates == 0 && numberOfCommittedStates == 0 && !committedState)
                    {
                        // The partner is delayed in the same way as the output edge above, using
                        // edgeWithRandomTimeSync.
                        if (edgeWithRandomTimeSync.Count > 0)
                        {
                            TemplateAndEdge te1 = edgeWithRandomTimeSync.ElementAt(0).Key;
                            if (edgeWithRandomTimeSync[te1] > (int)Heartbeat.MonotoneTime)
                                return true;
                            te = te1;
                            edgeWithRandomTimeSync.Remove(te1);
                        }
                        else
                        {
                            // When the partner has randomTime only it is deferred; the output edge
                            // taken above has already moved its template and run its assignments.
                            Random rnd = new Random();
                            if (te.Edge.randomTime != null) // if synchronized transition has randomTime
                            {
                                createEdge = true;
                                if (te.Edge.randomTime.maxTime == -1) // maxTime attribute is not set
                                {
                                    edgeWithRandomTimeSync.Add(te, (int)Heartbeat.MonotoneTime + rnd.Next(0, allVariables["maxRandomTime"].Value));
                                    return true;
                                }
                                else
                                {
                                    edgeWithRandomTimeSync.Add(te, (int)Heartbeat.MonotoneTime + rnd.Next(0, te.Edge.randomTime.maxTime));
                                    return true;
                                }
                            }
                        }
                    }


                    // Assignments and guards for the partner now resolve in the partner template's
                    // declaration.
                    Lists.declaration = te.Template.declaration;

                    te.Edge.takeCount++;
                    Log += "Also going through sync-dependent edge " + te.Edge + Environment.NewLine;

                    var previousNode1 = te.Template.ActiveNode;
                    // A committed target without an enabled way out rejects this partner: its
                    // takeCount is undone and, unless it starts in a committed node, it is removed
                    // before another partner is chosen.
                    if (te.Edge.Target.type == "committed" && !CheckIfStepIsPossible(te.Template, te.Edge.Target))
                    {
                        if (previousNode1.type != "committed") syncEdgesToTake.Remove(te);
                        te.Edge.takeCount--;
                        continue;
                    }

                    // Check if entered node caused assigned invariant to fail

                    te.Template.ActiveNode = te.Edge.Target;

                    // Unlike the output edge, a partner whose target fails its invariant is left
                    // in that node and the step returns false.
                    if (!IsInvariantOk(te.Template.ActiveNode.invariant, te.Template.ActiveNode, te.Template))
                        return false;

                    if (learning)
                    {
                        LastxEdges.Enqueue(te);
                        if (LastxEdges.Count >= MLDepth)
                        {
                            var oldest = LastxEdges.Dequeue().Edge;
                            List<double> quality = compareWalk(LastxEdges, oldest);
                            saveWalk(oldest, quality);
                        }
                    }

                    lock (te.Template.lastEdges)
                    {
                        if (te.Template.lastEdges.Count >= 4)
                        {
                            te.Template.lastEdges.Dequeue();
                        }
                        te.Template.lastEdges.Enqueue(te.Edge.Index);
                    }
                    te.Template.CoverageUpdate(te.Edge);
                    if (qualityMeassure) coverageStats.add(te.Template.Name, te.Edge.Index);

                    // The partner counts as a separate step, and its data is exported before its
                    // assignments run.
                    stepsCount++;
                    coverageStats.exportStepData("Data/results" + MLtype.ToString() + statisticType.ToString() + kolo.ToString() + ".txt", stepsCount);

                    // Assignment text and parsed assignments are paired by index in the same way
                    // as for the output edge.
                    if (te.Edge.assign != null)
                    {
                        var assigns = te.Edge.Assign.Split('\n');
                        for (var j = 0; j < te.Edge.assign.Count; j++)
                        {
                            var assign = te.Edge.assign[j];
                            if (assign == null) continue;
                            assign.Declaration = te.Template.declaration;
                            Lists.currentInvariantInString = assigns.ElementAtOrDefault(j);
                            assign.Evaluate();
                        }
                        Lists.currentInvariantInString = "";
                    }

                    // Counter handling matches the output edge: urgent and committed targets stop
                    // the clocks, and leaving an urgent node lowers the urgent count.
                    if (te.Template.ActiveNode.type == "urgent" || te.Template.ActiveNode.type == "committed")
                    {
                        this.clock_running = false;
                        this.stopClock = true;
                        if (te.Template.ActiveNode.type == "urgent")
                        {

                            numberOfUrgentStates++;
                        }
                        else
                        {
                            numberOfCommittedStates++;
                        }
                    }

                    if (previousNode1.type == "urgent")
                    {
                        numberOfUrgentStates--;
                    }

                    // Removing the partner template keeps it out of any later committed-node
                    // lookup in takingEdges.
                    takingEdges.Remove(te.Template);

                    if (createEdge) return true;
                    /* Export Trace for sync edges */
                    var syncSource = te.Edge.Source.Name != string.Empty ? te.Edge.Source.Name : te.Edge.Source.ToString();
                    var syncTarget = te.Edge.Target.Name != string.Empty ? te.Edge.Target.Name : te.Edge.Target.ToString();
                    // One message describes both transitions, naming the sync channel as an input,
                    // and replaces the step saved before the partner fired.
                    var log = string.Format("{0}[{1}] took the edge from {2} to {3} triggering the sync '{4}' of {5}[{6}] taking the edge from {7} to {8}", removeEdge.Template.Name, removeEdge.TemplateIndex, sourceName, targetName, sync, te.Template.Name, te.TemplateIndex, syncSource, syncTarget);
                    TraceLog.UpdateStep(removeEdge.TemplateIndex, removeEdge.EdgeIndex, te.TemplateIndex, te.EdgeIndex, allVariables, log);
                    // Only one partner fires per output edge; the outer loop then ends as well.
                    break;
                }

                edgeHandled = true;
                break;
            }

            // When nothing was taken, an all -1 step is still saved so the trace keeps one entry
            // per call.
            if (!edgeHandled)
            {
                Log = Log + "No suitable edges to take!" + Environment.NewLine;
                TraceLog.SaveStep(-1, -1, -1, -1, allVariables, "no edge was taken");
            }

            // Recomputed because the counters may have changed during this step.
            if (this.numberOfCommittedStates + this.numberOfUrgentStates > 0)
            {
                this.clock_running = false;
                this.stopClock = true;
            }
            else
            {
                this.clock_running = true;
                this.stopClock = false;
            }
            // Each clock variable advances by one per step while time runs, even if no edge was
            // taken; a clock at 5 becomes 6.
            if (this.clock_running)
            {
                foreach (var v in allVariables.Values.Where(v => v.Type == VariableType.Clock))
                {
                    v.Value++;
                }
            }
            _adaptor.WriteVariables(allVariables);

            // With StepWithCondition set, the result turns false once the coverage criterion is
            // met, so a loop calling Step stops there.
            if (StepWithCondition)
                stepCondition = !CoverageCriteriaCheck();

            return stepCondition;
        }

        /// <summary>
        /// Reports whether a node has at least one enabled outgoing edge, counting input edges
        /// whose guard holds; guards evaluate in the current Lists.declaration, which Step has set
        /// to the moving template.
        /// </summary>
        private bool CheckIfStepIsPossible(Template t, Node node)
        {
            int numberOfSyncEdges = 0;
            for (var j = 0; j < node.OutEdges.Count; j++)
            {
                var edge = node.OutEdges[j];

                bool isOk = true;

                if (edge.guard != null) isOk = Convert.ToBoolean(edge.guard.Evaluate());

                // An enabled input edge is counted here, and the continue below only keeps it out
                // of the log.
                if (edge.Sync.EndsWith("?"))
                {
                    if (isOk) numberOfSyncEdges++;
                    isOk = false;
                }
                if (!isOk) continue;

                Log += "Can go to node " + edge.Target + Environment.NewLine;

                numberOfSyncEdges++;

            }

            if (numberOfSyncEdges > 0) return true;

            return false;
        }
        /// <summary>
        /// Combines the flags of all templates with &amp;, so every template must be satisfied;
        /// with no templates the result is true.
        /// </summary>
        private bool CoverageCriteriaCheck()
        {
            bool result = true;

            switch (CoverageCriteriaSelected)
            {
                case 0: // Node coverage
                    // The success message is put in front of the step's log.
                    result = TemplateInstances.Aggregate(true, (current, t) => current & t.nodesAreSatisfied);
                    if (result) Log = "Node coverage criteria satisfied!" + Environment.NewLine + Log;
                    break;
                case 1: // Edge coverage
                    result = TemplateInstances.Aggregate(true, (current, t) => current & t.edgesAreSatisfied);
                    if (result) Log = "Edge coverage criteria satisfied!" + Environment.NewLine + Log;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the first index whose takeCount equals the minimum; Min throws on an empty list.
        /// </summary>
        private static int FindLowestEdgeTakeCount(List<TemplateAndEdge> edgesToTake)
        {
            var minimum = edgesToTake.Min(e => e.Edge.takeCount);
            return edgesToTake.FindIndex(e => e.Edge.takeCount <= minimum);

        }

        private static int FindLowestEdgeTakeCountNumber(List<TemplateAndEdge> edgesToTake)
        {
            var minimum = edgesToTake.Min(e => e.Edge.takeCount);
            return minimum;

        }

        /// <summary>
        /// Returns the index of the candidate with the smallest paired count, the smaller of its
        /// own takeCount and its least-taken matching partner's. An edge taken 3 times whose
        /// partners were taken 1 and 5 times counts as 1; the strict comparison keeps the earliest
        /// index on ties.
        /// </summary>
        private static int FindLowestEdgeTakeCount(List<TemplateAndEdge> edgesToTake, List<TemplateAndEdge> syncEdges)
        {
            var minTakeCount = int.MaxValue;
            var minimumSync = int.MaxValue; // find min takeCount of pair to edge and its sync edge
            var result = 0;

            for (var i = 0; i < edgesToTake.Count; i++)
            {
                int syncCount;
                if (edgesToTake[i].Edge.Sync != string.Empty)
                {
                    var syncString = edgesToTake[i].Edge.Sync.Replace("!", "?");
                    var s = syncEdges.Where(
                            (cstae) => cstae.Edge.Sync.Trim() == syncString).ToList();

                    // Expects at least one matching input edge; Min throws when there is none.
                    minimumSync = s.Min(e => e.Edge.takeCount);
                    if (minimumSync < edgesToTake[i].Edge.takeCount)
                        syncCount = minimumSync;
                    else
                        syncCount = edgesToTake[i].Edge.takeCount;

                }
                else
                    syncCount = edgesToTake[i].Edge.takeCount;

                if (syncCount >= minTakeCount) continue;
                result = i;
                minTakeCount = syncCount;
            }
            return result;
        }

        /// <summary>
        /// Computes the same paired count as the overload above but returns the minimum value
        /// instead of an index, or int.MaxValue for an empty list.
        /// </summary>
        private static int FindLowestEdgeTakeCountNumber(List<TemplateAndEdge> edgesToTake, List<TemplateAndEdge> syncEdges)
        {
            var minTakeCount = int.MaxValue;
            var minimumSync = int.MaxValue; // find min takeCount of pair to edge and its sync edge

            foreach (var te in edgesToTake)
            {
                int syncCount;
                if (te.Edge.Sync != string.Empty)
                {
                    var syncString = te.Edge.Sync.Replace("!", "?");
                    var s = syncEdges.Where(
                            (cstae) => cstae.Edge.Sync.Trim() == syncString).ToList();

                    minimumSync = s.Min(e => e.Edge.takeCount);
                    if (minimumSync < te.Edge.takeCount)
                        syncCount = minimumSync;
                    else
                        syncCount = te.Edge.takeCount;
                }
                else
                    syncCount = te.Edge.takeCount;

                if (syncCount >= minTakeCount) continue;
                minTakeCount = syncCount;
            }
            return minTakeCount;
        }

        /// <summary>
        /// An edge with Relevance r, where 1 &lt; r &lt; 11, gets r - 1 extra copies, so it appears
        /// r times; with A at 3 and B at 1 the list becomes A, B, A, A and a uniform pick chooses A
        /// three times out of four. The copies go into the caller's list itself.
        /// </summary>
        private static void ExtendAllowedEdges(ref List<TemplateAndEdge> allowedEdges)
        {
            var edgesToAdd = new List<TemplateAndEdge>();

            foreach (var allowedEdge in allowedEdges.Where((te) => 1 < te.Edge.Relevance && te.Edge.Relevance < 11))
            {
                for (var i = 0; i < allowedEdge.Edge.Relevance - 1; i++)
                    edgesToAdd.Add(allowedEdge);
            }

            allowedEdges.AddRange(edgesToAdd);
        }

        /* Part Ensemble Solver */

        private static void ExtendAllowedEdgesML(ref List<TemplateAndEdge> allowedEdges)
        {
            // Same weighting as ExtendAllowedEdges, based on the model-set MLRelevance instead of
            // Relevance.
            var edgesToAdd = new List<TemplateAndEdge>();

            foreach (var allowedEdge in allowedEdges.Where((te) => 1 < te.Edge.MLRelevance && te.Edge.MLRelevance < 11))
            {
                for (var i = 0; i < allowedEdge.Edge.MLRelevance - 1; i++)
                    edgesToAdd.Add(allowedEdge);
            }

            allowedEdges.AddRange(edgesToAdd);
        }

        /// <summary>
        /// Gives every outgoing edge of the active nodes a histogram, taken from the cache when the
        /// same active-node combination was seen before, otherwise computed by Histogram and
        /// stored. The key lists the active node IDs in template order, so IDs 2 and 5 give "2 5 ".
        /// </summary>
        private void ComputeHistograms(ref List<TemplateAndEdge> edges, ref List<TemplateAndEdge> syncEdges)
        {
            List<Edge> tempEdges = new List<Edge>();
            string combine = "";
           
           // Both the edge list and the key follow TemplateInstances order, which the positional
           // index x below relies on.
           foreach (var templ in TemplateInstances)     //all outgoing edges in one list
            {      
                    foreach (var e in templ.ActiveNode.OutEdges)
                    {
                        tempEdges.Add(e);
                    }
                combine = combine + templ.ActiveNode.ID + " ";    // adding all active nodes
              }
             
            if(histogramCache.ContainsKey(combine)) // check if active nodes chashe has been set
            {
                foreach (var templ in TemplateInstances)
                {
                    foreach (var e in templ.ActiveNode.OutEdges)
                    {
                        int i = 0;
                        // On a cache hit histograms are matched by the edge's ToString, so edges
                        // that print the same get the same stored histogram.
                        foreach(var edge in histogramCache[combine].edge)
                        {
                            if(e.ToString() == edge)
                            {
                                e.histogram = histogramCache[combine].histogram[i];
                            }
                            i++;
                        }
                    }
                }
            }
            else
            {
                

                // The computed histograms are in tempEdges order, and x walks the same order to
                // assign them.
                Histogram h = new Histogram(tempEdges);
                int x = 0;
                histogramCache[combine] = new histogramCasheLine();
                
                var path = Path.GetFileName(Settings.Default.ModelPath);
                path = "Data/" + path;
                path += ".histogramData";
                // Each cache miss opens the file for appending and writes one line per new edge
                // string.
                StreamWriter file_buffer = new StreamWriter(path, true);
                foreach (var templ in TemplateInstances)     // adding all acitve nodes
                {
                    foreach (var e in templ.ActiveNode.OutEdges)
                    {
                        e.histogram = h.histograms[x];
                        // An edge string already recorded under this key is skipped, so
                        // identically printed edges are stored and written once.
                        if (histogramCache.ContainsKey(combine) && !histogramCache[combine].edge.Contains(e.ToString()))
                        {
                            histogramCache[combine].Add(e.ToString(), e.histogram);
                            file_buffer.WriteLine(combine + ":" + e.ToString() + " " + h.ToString(x));
                        }
                        x++;
                    }
                }
                file_buffer.Close();
                file_buffer.Dispose();
            }
           
        }

        /// <summary>
        /// The model gets the edge's histogram and takeCount, and its prediction is truncated to an
        /// int before it becomes the edge's MLRelevance.
        /// </summary>
        private void CompareEdges(ref List<TemplateAndEdge> edges)
        {
            foreach (var te in edges)
            {
                te.Edge.SetMLRelevace((int)MLmodel.GetPrediction(te.Edge.histogram, te.Edge.takeCount));
            }
        }
        /// <summary>
        /// Starts at 0 and only moves on a strictly greater value, so it returns the first edge
        /// with the highest positive MLRelevance; with MLRelevances 0, 4, 4 it returns 1.
        /// </summary>
        private int FindBest(ref List<TemplateAndEdge> edges)
        {
            int max = 0;
            int index = 0;
            int c = 0;
            foreach (var e in edges)
            {
                if (e.Edge.MLRelevance > max)
                {
                    max = e.Edge.MLRelevance;
                    index = c;
                }
                c++;
            }
            return index;
        }


        /// <summary>
        /// Scores a dequeued edge by comparing the static Relevance of the MLDepth edges around it
        /// with the bucket positions of its histogram, producing five ratios of at most 1 each for
        /// average, halved maximum, minimum, maximum and maximum plus average. Every ratio is then
        /// lowered by a threshold that grows with how often the edge was already taken, and floored
        /// at 0.
        /// </summary>
        private List<double> compareWalk(Queue<TemplateAndEdge> LastxEdges, Edge edge)
        {
            var results = new List<double>();
            double predictedAvg = 0;
            double hstAvg = 0;
            double totalHst = 0;
            double totalPredicted = 0;
            double predictedMax = 0;
            double hstMax = 0;
            double hstMoinMin = 11;
            double predictedMoinMin = 11;

            double hstMoinMax = -1;
            double predictedMoinMax = -1;
            double hstWeighted = 0;

            // Share of all steps in which this edge was taken before; with takeCount 11 and
            // stepsCount 40 this gives 0.25.
            if (stepsCount > 0) hstWeighted = ((double)(edge.takeCount - 1) / stepsCount);
            int hstWeightedInt = (int)(hstWeighted * 10);
            // Continuing that example, (int)(2.5) is 2 and the threshold is 0.25 * 3 * 20 = 15;
            // since every ratio is at most 1, any threshold of 1 or more turns all scores into 0.
            double needToBeBetter = (hstWeighted * (1 + hstWeightedInt)) * 20;
            if (hstWeighted < 0) needToBeBetter = 0;

            // Calculate averages & max/min
            foreach (var ed in LastxEdges)
            {
                // The minimum and maximum only consider positive relevances, so they stay at 11
                // and -1 when there are none.
                totalPredicted += ed.Edge.Relevance;
                if (ed.Edge.Relevance > 0)
                {
                    if (ed.Edge.Relevance < predictedMoinMin) predictedMoinMin = ed.Edge.Relevance;
                    if (ed.Edge.Relevance > predictedMoinMax) predictedMoinMax = ed.Edge.Relevance;
                }
            }

            // The sum covers MLDepth edges, the MLDepth - 1 left in the window plus the dequeued
            // one, which is why the divisor below is MLDepth.
            totalPredicted += edge.Relevance;

            if (edge.Relevance > 0)
            {
                if (edge.Relevance < predictedMoinMin) predictedMoinMin = edge.Relevance;
                if (edge.Relevance > predictedMoinMax) predictedMoinMax = edge.Relevance;
            }

            predictedAvg = totalPredicted / MLDepth; // priemer hodnot hran

            // Average, max, min from hst
            for (var j = 0; j < 10; j++)
            {
                // Buckets are weighted by their index 0 to 9, so hstAvg ends as the mean bucket
                // position.
                hstAvg += j * edge.histogram[j]; // suma hodnot najeti z hstagramu
                totalHst += edge.histogram[j];   // suma poctov v histogramu
                if (j > 0)
                {
                    if (edge.histogram[j] > 0 && j < hstMoinMin) hstMoinMin = j; // minimalna hodnota vahy z hstagramu
                    if (edge.histogram[j] > 0 && j > hstMoinMax) hstMoinMax = j;   // maximalna hodnota vahy z hstagramu
                }

            }

            if (totalHst != 0)
            {
                hstAvg /= totalHst;    //priemerna hodnota najeti z hstagramu
            }

            if (predictedAvg == 0 || hstAvg == 0)
                results.Add(0); //Avg
            else if (predictedAvg > hstAvg) results.Add(1);
            else results.Add((predictedAvg / hstAvg));    // pomer medzi najepdnutyni hranami a plotom v histogramu

            // The maxima are shifted and halved, so a top bucket of 7 gives 4.
            hstMax = (hstMoinMax + 1) / 2;
            predictedMax = (predictedMoinMax + 1) / 2;

            // Each ratio is capped at 1, and a zero on either side gives 0; predictedAvg 2 against
            // hstAvg 4 would give 0.5.
            if (predictedMax == 0 || hstMax == 0)
                results.Add(0);//Max
            else if (predictedMax > hstMax) results.Add(1);
            else results.Add(predictedMax / hstMax);

            if (predictedMoinMin == 0 || hstMoinMin == 0)
                results.Add(0); // Min
            else if (predictedMoinMin > hstMoinMin) results.Add(1);
            else results.Add(predictedMoinMin / hstMoinMin);


            if (predictedMoinMax == 0 || hstMoinMax == 0)
                results.Add(0);
            else if (predictedMoinMax > hstMoinMax) results.Add(1);
            else results.Add(predictedMoinMax / hstMoinMax);

            // Combines the maximum and the average on each side into a fifth ratio.
            var hstW = hstMoinMax + hstAvg;
            var predictedW = predictedMoinMax + predictedAvg;
            if (predictedW == 0 || hstW == 0)
                results.Add(0);
            else if (predictedW > hstW) results.Add(1);
            else results.Add(predictedW / hstW);

            // A ratio survives only if it exceeds the threshold, and then only by the amount above
            // it.
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i] > needToBeBetter) results[i] -= needToBeBetter;
                else results[i] = 0;
            }

            return results;
        }

        /// <summary>
        /// Appends one line of sixteen numbers to filePath: the ten histogram buckets, the
        /// takeCount and the five quality scores times 10, each formatted with two decimals in the
        /// invariant culture so a quality of 0.5 is written as 5.00.
        /// </summary>
        private void saveWalk(Edge edge, List<double> quality)
        {
            string line = "";
            for (int i = 0; i < 10; i++)
            {
                line += ((float)edge.histogram[i]).ToString("F", CultureInfo.InvariantCulture) + " ";
            }

            line += ((float)edge.takeCount).ToString("F", CultureInfo.InvariantCulture);
            foreach (var q in quality)
            {
                line += " " + ((float)(q * 10)).ToString("F", CultureInfo.InvariantCulture);
            }
            using (StreamWriter sw = new StreamWriter(filePath, true))
            {
                sw.WriteLine(line);
            }

        }


        /*************************/

        /* Run by steps control */

        public bool StepFromTraceLine(TraceLine tl)
        {
            // Replays one saved trace line instead of choosing an edge: the indexes select the
            // template and its outgoing edge, and the guards are checked. Unlike Step it does not
            // check invariants, track urgent or committed nodes, update coverage or log the trace,
            // and the clocks always advance.
            bool result = true;

            Log = string.Empty;

            // Read internal clocks information
            _adaptor.ReadVariables(allVariables);
            // A template index of -1 marks a step in which no edge was taken.
            if (tl.TemplateInstance != -1)
            {
                Template t;
                Edge e;
                try
                {
                    t = TemplateInstances[tl.TemplateInstance];
                    // EdgeTaken indexes the current active node's OutEdges, matching the EdgeIndex
                    // Step saved, so replay only matches when it starts from the same nodes.
                    e = t.ActiveNode.OutEdges[tl.EdgeTaken];
                }
                catch (ArgumentOutOfRangeException)
                {
                    Log += "Trace follow failed, index error!" + Environment.NewLine;
                    return false;
                }
                // Check for guard condition
                Lists.declaration = t.declaration;
                // A guard failure ends the replay of this line before any state changes.
                if (e.guard != null && !Convert.ToBoolean(e.guard.Evaluate()))
                {
                    Log += "Trace follow failed, because a guard condition was not satisfied!" + Environment.NewLine;
                    return false;
                }

                // Both guards are checked before either transition runs, so a failing partner
                // guard leaves every template unchanged.
                if (tl.SyncTemplateInstance != -1)
                {
                    Template t1;
                    Edge e1;
                    try
                    {
                        t1 = TemplateInstances[tl.SyncTemplateInstance];
                        e1 = t1.ActiveNode.OutEdges[tl.SyncEdgeTaken];
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        Log += "Trace follow failed, index error!" + Environment.NewLine;
                        return false;
                    }
                    // Check for guard condition
                    Lists.declaration = t1.declaration;
                    if (e1.guard != null && !Convert.ToBoolean(e1.guard.Evaluate()))
                    {
                        Log += "Trace follow failed, because a guard condition was not satisfied!" + Environment.NewLine;
                        return false;
                    }

                    // Execute transitions
                    t.ActiveNode = e.Target;
                    // The queue is trimmed after enqueuing, which keeps the same four-entry limit
                    // as in Step.
                    t.lastEdges.Enqueue(e.Index);
                    if (t.lastEdges.Count > 4)
                    {
                        t.lastEdges.Dequeue();
                    }
                    if (e.assign != null)
                        foreach (var assign in e.assign)
                        {
                            if (assign == null) continue;
                            assign.Declaration = t.declaration;
                            assign.Evaluate();
                        }

                    // The partner moves after the initiator's assignments have run, though its
                    // guard was checked before them.
                    t1.ActiveNode = e1.Target;
                    t1.lastEdges.Enqueue(e1.Index);
                    if (t1.lastEdges.Count > 4)
                    {
                        t1.lastEdges.Dequeue();
                    }
                    if (e1.assign != null)
                        foreach (var assign in e1.assign)
                        {
                            if (assign == null) continue;
                            assign.Declaration = t1.declaration;
                            assign.Evaluate();
                        }
                }
                else
                {
                    // Execute transitions

                    t.ActiveNode = e.Target;
                    t.lastEdges.Enqueue(e.Index);
                    if (t.lastEdges.Count > 4)
                    {
                        t.lastEdges.Dequeue();
                    }
                    if (e.assign != null)
                        foreach (var assign in e.assign)
                        {
                            if (assign == null) continue;
                            assign.Declaration = t.declaration;
                            assign.Evaluate();
                        }
                }
            }
            else
            {
                Log += "No suitable edges to take!" + Environment.NewLine;
            }

            // Clocks advance on every replayed line, including one where no edge was taken.
            foreach (var v in allVariables.Values.Where(v => v.Type == VariableType.Clock))
                v.Value++;


            _adaptor.WriteVariables(allVariables);

            return result;
        }

        /***************************/


        private void Replace(Expression expr, Dictionary<string, string> referencies)
        {
            // Walks an expression tree and renames variable references found in the map; a null
            // expression matches no case and is skipped. For an assignment the value expression is
            // handled before the target name, and any expression type not listed here is left
            // unchanged.
            switch (expr?.Type)
            {
                case ExpressionType.Assign:
                    {
                        var a = (Assign)expr;
                        Replace(a.Expr, referencies);

                        // Only the assignment's target name is renamed here; names used in its
                        // value were handled by the recursive call.
                        if (referencies.ContainsKey(a.NameOfVar))
                        {
                            a.NameOfVar = referencies[a.NameOfVar];
                        }
                        break;
                    }
                case ExpressionType.BoolExpr:
                    {
                        var b = (BoolExpr)expr;
                        Replace(b.LeftExpr, referencies);
                        Replace(b.RightExpr, referencies);
                        break;
                    }
                case ExpressionType.MathExpr:
                    {
                        var m = (MathExpr)expr;
                        Replace(m.LeftExpr, referencies);
                        Replace(m.RightExpr, referencies);
                        break;
                    }
                case ExpressionType.ArrayVal:
                    {
                        var v = (ArrayVal)expr;
                        if (referencies.ContainsKey(v.name))
                        {
                            v.name = referencies[v.name];
                        }
                        break;
                    }
                case ExpressionType.Name:
                    {
                        var v = (Val)expr;
                        // Name and Val nodes are both handled as Val, and a null ValInVar is left
                        // alone.
                        if (v.ValInVar != null && referencies.ContainsKey(v.ValInVar))
                        {
                            v.ValInVar = referencies[v.ValInVar];
                        }
                        break;
                    }
                case ExpressionType.Val:
                    {
                        var v = (Val)expr;
                        if (v.ValInVar != null && referencies.ContainsKey(v.ValInVar))
                        {
                            v.ValInVar = referencies[v.ValInVar];
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the renaming map to the assignments and guards of every edge and to every node
        /// invariant, changing the template's expressions in place.
        /// </summary>
        private void ReplaceReferencies(Template t, Dictionary<string, string> referencies)
        {
            foreach (var e in t.Edges)
            {
                if (e.assign != null)
                {
                    for (int i = 0; i < e.assign.Count; i++)
                    {
                        var a = e.assign[i];
                        // Non-null entries that are not assignments, or that have no target name,
                        // are skipped.
                        if (a != null && (a.Type != ExpressionType.Assign || ((Assign)a).NameOfVar == null))
                            continue;
                        if (a != null) Replace(a, referencies);
                    }
                }
                if (e.guard != null) Replace(e.guard, referencies);
            }

            // Node invariants are renamed as well, so IsInvariantOk evaluates them against the
            // paired variable names.
            foreach (var n in t.Nodes)
                if (n.invariant != null) Replace(n.invariant, referencies);


        }

        /// <summary>
        /// Binds the actual parameters to the template's formal ones by position, renames the
        /// formal names in all expressions, records the instance name, registers the template's
        /// locals under the given id and adds the template to TemplateInstances. The Template
        /// object itself is modified and added, not a copy.
        /// </summary>
        private void InstantiateTemplate(Template template, string identifier, string parameters, int id, string nameOfInstance)
        {
            Log += String.Format("instantiating tepmplate '{0}' with parameters '{1}' and identifier '{2}'", template, parameters, identifier) + Environment.NewLine;
            var referencies = new Dictionary<string, string>();
            var v = parameters.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var p = template.Parameter.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Pairing follows the actual arguments; more actuals than formals throws, and fewer
            // leave the rest unbound.
            for (var i = 0; i < v.Length; i++)
            {
                // The formal name is the last token after splitting on spaces and '&', so "int &x"
                // gives "x".
                var key = p[i].Trim().Split(' ', '&').Last();

                var val = v[i].Trim();
                Log += "Pairing all '" + key + "' instances with the global variable " + val + Environment.NewLine;
                referencies.Add(key, val);

                var ss = p[i].Split(new[] { ' ' });
                // When the formal name is also a local variable, its value is set from the
                // argument: an integer directly, otherwise true or false as 1 or 0, and any other
                // text throws from the second conversion.
                if (template.declaration.variables.Keys.Contains(ss[ss.Length - 1]))
                {
                    try
                    {
                        template.declaration.variables[ss[ss.Length - 1]].Value = Convert.ToInt32(val);
                    }
                    catch (Exception)
                    {
                        template.declaration.variables[ss[ss.Length - 1]].Value = Convert.ToInt32(Convert.ToBoolean(val));
                    }
                }

            }

            // The renaming runs after all pairs are collected, so every formal is replaced in one
            // pass over the template.
            ReplaceReferencies(template, referencies);
            template.nameOfInstance = nameOfInstance;
            writeTemplateVars(template, id);

            // Instances are kept in script order until a system line filters them.
            TemplateInstances.Add(template);
        }

        /// <summary>
        /// Lines starting with "//" are ignored; a "system" line selects which instances stay; any
        /// other line with '=' instantiates every template whose name matches the call on its right
        /// side.
        /// </summary>
        private void ParseSystLine(string line, TASystem syst)
        {
            line = line.Trim();
            if (line.StartsWith("//"))
                return;

            // Instances a system line leaves out are removed from TemplateInstances, but their
            // variables stay in allVariables.
            if (line.StartsWith("system"))
            {
                var finalTemplateInstances = new List<Template>();

                // Substring(7) skips "system" and one following character, and commas or
                // semicolons separate the instance names.
                var templates = line.Substring(7).Trim().Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                Log += "system consists of template instances ";
                foreach (var template in templates)
                {
                    var templateAux = template.Replace(" ", string.Empty);
                    Log += ">" + template.Trim() + "< ";
                    foreach (var ti in TemplateInstances)
                        if (ti.nameOfInstance.Equals(templateAux))
                            finalTemplateInstances.Add(ti);
                }
                // The new list follows the order of the system line, and a name listed twice adds
                // that instance twice.
                TemplateInstances = finalTemplateInstances;
                Log += Environment.NewLine;
            }
            else
            {
                // Lines without '=' are ignored; with '=' only the text before the first and
                // second '=' is used.
                if (!line.Contains("=")) return;
                var split = line.Split('=');
                var left = split[0].Trim();
                var right = split[1].Trim();

                // For "P1 = Proc(a, 3);" the template name is "Proc"; a missing '(' makes
                // Substring throw.
                var templatename = right.Substring(0, right.IndexOf('(')).Trim();
                var parameter = right.Substring(right.IndexOf('(') + 1).Trim();
                // The last two characters are dropped, which expects the line to end with ");",
                // leaving "a, 3" in the example.
                parameter = parameter.Substring(0, parameter.Length - 2);

                // Each instantiation gets the next id, starting at 1, and its left-hand name
                // becomes both the identifier and the instance name.
                foreach (var t in syst.Templates.Where(t => t.Name == templatename))
                    InstantiateTemplate(t, left, parameter, ++_gid, left);
            }
        }

        /// <summary>
        /// Splits a line on spaces but keeps an Execute call followed by a closing bracket as one
        /// token; "a Execute(x(1)) b" gives "a", "Execute(x(1))" and "b".
        /// </summary>
        private static string[] Tokenize(string str)
        {
            var aux = new List<string>();
            // The greedy leading .* means a line with several such calls keeps only the last one
            // as the match.
            var m = Regex.Matches(str,
                @"(?<before>.*)(?<match>Execute\s*(\([^)]*\))\s*\))(?<after>.*)");
            if (m.Count > 0)
            {
                for (var i = 0; i < m.Count; i++)
                {
                    aux.AddRange(new List<string>(m[i].Groups["before"].ToString().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)));
                    aux.Add(m[i].Groups["match"].ToString());
                    aux.AddRange(new List<string>(m[i].Groups["after"].ToString().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)));
                }
            }
            else aux.AddRange(new List<string>(str.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)));
            return aux.ToArray();
        }

        /// <summary>
        /// Consumes expr one argument at a time through ReturnArgument and joins the rewritten
        /// pieces, leaving expr empty.
        /// </summary>
        private string ProcessExprForEXAM(ref string expr)
        {
            var execString = "";
            while (expr != "")
                execString += ReturnArgument(ref expr);
            return execString;
        }

        /// <summary>
        /// Removes the next argument from expr and returns its rewritten form: plain arguments are
        /// returned as written, interpret(...) is replaced by its evaluated value, Execute(...) by
        /// the adaptor's result, and other calls are processed recursively. For "f(a,b),c" the
        /// first call returns "f(a,b" and leaves "),c", and the next returns "),c", giving
        /// "f(a,b),c".
        /// </summary>
        private string ReturnArgument(ref string expr)
        {
            string newExpr;
            expr = expr.Trim();
            int idx = expr.IndexOf('('), idx2 = expr.IndexOf(',');
            // With no comma left and no interpret or Execute in the text, the remainder is the
            // final argument.
            if (idx2 == -1 && !expr.Contains("interpret") && !expr.Contains("Execute")) // The last argument case
            {
                newExpr = expr;
                expr = "";
            }
            else if (idx == -1) // No opening bracket left, take the rest
            {
                // With no opening bracket left, the remainder is taken as a whole.
                newExpr = expr;
                expr = "";
            }
            else if (idx2 < idx && idx2 != -1)  // If the next argument has no nested arguments, return it
            {
                // A comma before any bracket ends a simple argument, and the comma stays in the
                // output.
                newExpr = expr.Substring(0, idx2 + 1);
                expr = expr.Substring(idx2 + 1, expr.Length - 1 - idx2);
            }
            else  // If the next argument does have nested arguments, solve it recursively
            {
                // Everything before the first bracket is the function name.
                var functionName = expr.Substring(0, idx);

                // Counts every opening bracket, the one already removed included, and stops at the
                // closing bracket that brings the number of closes up to it, which is the bracket
                // matching the function's own.
                var depth = 1; //sth like stack
                var closeBrackets = 0;
                var numberOfChars = 0;
                expr = expr.Substring(idx + 1, expr.Length - 1 - idx);
                var arg = expr;
                foreach (var c in arg)
                {
                    if (c == '(') depth++;
                    else if (c == ')') closeBrackets++;
                    if (closeBrackets == depth)
                        break;
                    numberOfChars++;
                }
                var args = expr.Substring(0, numberOfChars);

                // If the function happens to be interpret(), solve the expresion in comma as a math expression
                if (functionName.Equals("interpret"))
                {
                    // parsing replaces Lists.declaration; evaluate in the template's
                    var declaration = Lists.declaration;
                    TASystem.CheckSyntax(args);
                    Lists.declaration = declaration;
                    newExpr = Lists.edgeOrNodeExpression.Evaluate().ToString();
                    // The closing bracket is skipped as well, so only the value replaces the whole
                    // interpret(...) call.
                    numberOfChars++;
                }
                else if (functionName.Equals("Execute"))
                {
                    // The adaptor's integer result follows an opening bracket, and the closing
                    // bracket remains in expr for the next call to emit.
                    newExpr = "(" + ExecuteAdaptor(ReturnArgument(ref args));
                }
                else
                {
                    // The closing bracket is not consumed here and is emitted by the next
                    // ReturnArgument call.
                    newExpr = functionName + "(" + ProcessExprForEXAM(ref args);
                }
                // Drops the arguments just handled from expr.
                expr = expr.Substring(numberOfChars, expr.Length - numberOfChars);

            }
            return newExpr;
        }

        public int Execute(string expr)
        {
            if (!expr.Contains("/*")) return 1;

            var i = expr.IndexOf('(');
            var k = expr.LastIndexOf('*');

            expr = expr.Substring(i + 1, k - i - 1).Trim();
            while (expr.Contains("/*"))
            {
                expr = expr.Substring(1, expr.Length - 1).Trim();
            }
            expr = expr.Substring(1, expr.Length - 1).Trim();
            expr = expr.Replace("/*", "");
            expr = expr.Replace("*/", "");

            // Nested interpret and Execute calls are resolved before the final string goes to the
            // adaptor.
            var execString = ProcessExprForEXAM(ref expr);
            return ExecuteAdaptor(execString);

        }

        /// <summary>
        /// Returns the adaptor's result, or 1 when the call throws.
        /// </summary>
        private int ExecuteAdaptor(string args)
        {
            var error = 1;
            Log += "Call to adaptor: " + args + Environment.NewLine;
            try
            {
                error = _adaptor.Execute(args);
                Log += args + " was successfully executed." + Environment.NewLine;
            }
            catch (Exception ex)
            {
                Log += "Error when calling exam function: " + ex.Message + Environment.NewLine;
                // A failed call sets stopRun, so every later Step returns false at once until
                // Reset.
                stopRun = true;
            }
            return error;
        }
    }
}
