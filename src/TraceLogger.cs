/*
 * Records a run as a list of trace lines, each stamped with the monotonic clock and a text dump of
 * every variable at that moment. UpdateStep replaces the newest line instead of adding one. Save
 * and Load round-trip the whole trace through XML, and Load replaces whatever was recorded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace TASysTest
{
    public class TraceLogger
    {
        public Trace CompleteTrace = new Trace { TraceLines = new List<TraceLine>() };

        public int Count => CompleteTrace.TraceLines.Count;

        public void SaveStep(int templateInstance, int edgeTaken, int syncTemplateInstance, int syncEdgeTaken, Dictionary<string, Variable> variables, string eventString)
        {
            CompleteTrace.TraceLines.Add(NewLine(templateInstance, edgeTaken, syncTemplateInstance, syncEdgeTaken, variables, eventString));
        }

        // Rewrites the last line, e.g. to add the sync partner of the step
        public void UpdateStep(int templateInstance, int edgeTaken, int syncTemplateInstance, int syncEdgeTaken, Dictionary<string, Variable> variables, string eventString)
        {
            // This needs at least one recorded line: with Count 0 the index is -1 and the list
            // throws.
            CompleteTrace.TraceLines[Count - 1] = NewLine(templateInstance, edgeTaken, syncTemplateInstance, syncEdgeTaken, variables, eventString);
        }

        private static TraceLine NewLine(int templateInstance, int edgeTaken, int syncTemplateInstance, int syncEdgeTaken, Dictionary<string, Variable> variables, string eventString)
        {
            // The time is taken now, so UpdateStep also moves the last line's time to the moment
            // of the update.
            return new TraceLine
            {
                Time = Heartbeat.MonotoneTime,
                TemplateInstance = templateInstance,
                EdgeTaken = edgeTaken,
                SyncTemplateInstance = syncTemplateInstance,
                SyncEdgeTaken = syncEdgeTaken,
                VariableDump = variables.Select(v => v.Key + "=" + v.Value).ToArray(),
                EventString = eventString
            };
        }

        /// <summary>
        /// StreamWriter replaces any existing file at the path.
        /// </summary>
        public void Save(string path)
        {
            using (var sw = new StreamWriter(path))
                new XmlSerializer(typeof(Trace)).Serialize(sw, CompleteTrace);
        }

        public void Load(string path)
        {
            using (var sr = new StreamReader(path))
                CompleteTrace = (Trace)new XmlSerializer(typeof(Trace)).Deserialize(sr);
        }
    }
}
