/*
 * Counts how often each edge of each template is taken and writes coverage figures to text files.
 * The constructor and clear set up one zeroed count array per template, sized by its edge count,
 * and add increments one entry, so the names and indexes given to add must fit that layout.
 * exportStepData appends one progress line per call, while exportFinalData overwrites its file
 * with a summary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TASysTest.LearningModule
{
    public class coverageStatistics
    {
        private readonly List<Template> templates;
        // take count of each edge, per template name
        private readonly Dictionary<string, int[]> takeCounts = new Dictionary<string, int[]>();

        public coverageStatistics(List<Template> templates)
        {
            this.templates = templates;
            clear();
        }

        public void add(string templateName, int edgeIndex)
        {
            // An unknown template name throws KeyNotFoundException; an index past the template's
            // edges throws IndexOutOfRangeException.
            takeCounts[templateName][edgeIndex]++;
        }

        public void clear()
        {
            takeCounts.Clear();
            // Templates sharing a name end up with a single array, the last one made.
            foreach (var t in templates)
                takeCounts[t.Name] = new int[t.Edges.Count];
        }

        /// <summary>
        /// An edge counts as covered once it has been taken at least once: 3 of 8 edges taken gives
        /// Covered 3, Total 8 and a share of 0.375.
        /// </summary>
        private int Covered => takeCounts.Values.Sum(c => c.Count(n => n > 0));

        private int Total => takeCounts.Values.Sum(c => c.Length);

        // Appends "<steps> <share of edges covered so far>"
        public void exportStepData(string path, int stepsCount)
        {
            // With no edges at all, Total is 0 and the share written is NaN.
            using (var sw = new StreamWriter(path, true))
                sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}", stepsCount, (double)Covered / Total));
        }

        // Writes "<edges taken> <edges covered> <edges> <share>", then "<template> <edge index> <take count>" an edge a line
        public void exportFinalData(string path)
        {
            using (var sw = new StreamWriter(path))
            {
                sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", takeCounts.Values.Sum(c => c.Sum()), Covered, Total, (double)Covered / Total));
                foreach (var t in takeCounts)
                    for (var i = 0; i < t.Value.Length; i++)
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", t.Key, i, t.Value[i]));
            }
        }
    }
}
