using System;
using System.Collections.Generic;
using System.Linq;

namespace TASysTest.LearningModule
{
    public class Histogram
    {
        // histograms[i][r]: the distinct edges reachable from the target of edge i within 4 steps, with relevance r (above 9 counts as 9)
        public int[][] histograms;

        public Histogram(List<Edge> edges)
        {
            histograms = new int[edges.Count][];
            for (var i = 0; i < edges.Count; i++)
            {
                histograms[i] = new int[10];
                var reached = new HashSet<Edge>();
                var nodes = new List<Node> { edges[i].Target };
                for (var depth = 0; depth < 4; depth++)
                {
                    var next = new List<Node>();
                    foreach (var e in nodes.SelectMany(n => n.OutEdges))
                        if (reached.Add(e))
                        {
                            histograms[i][Math.Min(e.Relevance, 9)]++;
                            next.Add(e.Target);
                        }
                    nodes = next;
                }
            }
        }

        // The 10 counts of edge i separated by spaces, as the histogram cache file holds them
        public string ToString(int i)
        {
            return string.Join(" ", histograms[i]);
        }
    }
}
