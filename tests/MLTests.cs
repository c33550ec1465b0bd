using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using static TASysTest.TARuntime;

namespace TASysTest.Tests
{
    public class MLTests
    {
        private const string LearningData = "Data/LearningData.txt";

        // l0 leads to a, b and c, which loop on themselves with relevance 2, 9 and 5
        private const string PickModel = "<nta><declaration>int x = 0;</declaration><template><name>P</name>" +
            "<location id='l0' x='0' y='0'/><location id='a' x='0' y='0'/><location id='b' x='0' y='0'/><location id='c' x='0' y='0'/><init ref='l0'/>" +
            "<transition><source ref='l0'/><target ref='a'/></transition><transition><source ref='l0'/><target ref='b'/></transition>" +
            "<transition><source ref='l0'/><target ref='c'/></transition>" +
            "<transition><source ref='a'/><target ref='a'/><label kind='comments'>REL=2;</label></transition>" +
            "<transition><source ref='b'/><target ref='b'/><label kind='comments'>REL=9;</label></transition>" +
            "<transition><source ref='c'/><target ref='c'/><label kind='comments'>REL=5;</label></transition>" +
            "</template><system>P1 = P();\nsystem P1;</system></nta>";

        // rates an edge by the highest relevance its histogram holds, or by a fixed rating
        private class HistogramModel : MLmodel
        {
            public int? Fixed;
            public override float GetPrediction(int[] hist, int takeCount) => Fixed ?? System.Array.FindLastIndex(hist, h => h > 0);
        }

        private static TARuntime Start(string file, StrategyType strategy)
        {
            File.WriteAllText(file, PickModel);
            Directory.CreateDirectory("Data");
            File.Delete("Data/" + file + ".histogramData");
            var runtime = new TARuntime(Program.Load(file)) { SearchStrategy = strategy };
            Assert.True(runtime.StartAdaptor("localhost", false).Result);
            runtime.Reset();
            return runtime;
        }

        private static string F(float v) => v.ToString("F", CultureInfo.InvariantCulture);

        // 44 rows as saveWalk writes them; the label of the trained statistic falls from 10 to 0 as hist1 takes over from hist0, the other labels rise
        private static void WriteLearningData(StatisticType statistic)
        {
            Directory.CreateDirectory("Data");
            File.WriteAllLines(LearningData, Enumerable.Range(0, 44).Select(k =>
            {
                var label = 10 - k % 11;
                var hist = new float[] { label, 10 - label, k % 3, 0, 0, 0, 0, 0, 0, 1 };
                var labels = Enumerable.Range(0, 5).Select(s => s == (int)statistic ? label : 10 - label);
                return string.Join(" ", hist.Concat(new float[] { 1 + k / 11 }).Concat(labels.Select(l => (float)l)).Select(F));
            }));
        }

        [Fact]
        public void EachTrainerTrainsPredictsAndLoadsItsSavedModel()
        {
            var high = new[] { 10, 0, 1, 0, 0, 0, 0, 0, 0, 1 };
            var low = new[] { 0, 10, 1, 0, 0, 0, 0, 0, 0, 1 };
            var trainers = new (StatisticType, Func<StatisticType, bool, MLmodel>)[]
            {
                (StatisticType.Average, (s, c) => new MLLinearRegressionGrad(s, c)),
                (StatisticType.Median, (s, c) => new MLLinearRegressionPoisson(s, c)),
                (StatisticType.Minimum, (s, c) => new MLLinearRegressionSdca(s, c)),
                (StatisticType.Maximum, (s, c) => new MLMultiClassification(s, c)),
                (StatisticType.MaxAndAvg, (s, c) => new MLRanking(s, c)),
            };
            try
            {
                foreach (var (statistic, create) in trainers)
                {
                    // as RunForm's ButtonRunClick with "create a new model", then without it
                    WriteLearningData(statistic);
                    var trained = create(statistic, true);
                    float highScore = trained.GetPrediction(high, 2), lowScore = trained.GetPrediction(low, 2);
                    Assert.True(highScore > lowScore, $"{trained.GetType().Name} {statistic}: {highScore} <= {lowScore}");
                    Assert.True(File.Exists(trained.currPath + "/Model.zip"));

                    // the labels now fall the other way: a model trained again would rate low above high
                    WriteLearningData(statistic + 1);
                    var loaded = create(statistic, false);
                    Assert.Equal(highScore, loaded.GetPrediction(high, 2));
                }
                Assert.Equal(0, new MLmodel().GetPrediction(high, 2));
            }
            finally
            {
                File.Delete(LearningData);
            }
        }

        [Fact]
        public void ARunWithLearningAppendsRowsOf16Columns()
        {
            var runtime = Start("MlLearn.xml", StrategyType.Systematic);
            runtime.learning = true;
            File.WriteAllText(LearningData, "old row" + Environment.NewLine);
            try
            {
                runtime.TraceLog.SaveStep(-1, -1, -1, -1, runtime.allVariables, "Zero step");
                for (var i = 0; i < 6; i++)
                    Assert.True(runtime.Step());

                // from the fourth step on, each step adds the row of the edge taken three steps before it, rated by the walk since
                var rows = File.ReadAllLines(LearningData);
                Assert.Equal("old row", rows[0]);
                Assert.Equal(4, rows.Length);
                foreach (var row in rows.Skip(1))
                {
                    var columns = row.Split(' ').Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray();
                    Assert.Equal(16, columns.Length);
                    // l0 -> a, then the self-loop on a: each histogram counts the loop at relevance 2; the take count follows
                    Assert.Equal(new float[] { 0, 0, 1, 0, 0, 0, 0, 0, 0, 0 }, columns.Take(10));
                    Assert.All(columns.Skip(11), l => Assert.InRange(l, 0, 10));
                }
                Assert.Equal(new float[] { 1, 4, 5 }, rows.Skip(1).Select(r => float.Parse(r.Split(' ')[10], CultureInfo.InvariantCulture)));
            }
            finally
            {
                File.Delete(LearningData);
            }
        }

        [Fact]
        public void AIStrategiesFollowTheModelsRating()
        {
            var model = new HistogramModel();
            var runtime = Start("MlPick.xml", StrategyType.AISystematic);
            runtime.MLmodel = model;

            // systematic takes the edge rated highest: to b, whose loop has relevance 9
            Assert.True(runtime.Step());
            Assert.Equal("b", runtime.TemplateInstances[0].ActiveNode.ID);

            // with all ratings at 0 it takes the first edge
            model.Fixed = 0;
            runtime.Reset();
            Assert.True(runtime.Step());
            Assert.Equal("a", runtime.TemplateInstances[0].ActiveNode.ID);

            // random weighs each edge by its rating: b counts 9 times in 16 (a 2, c 5), against 1 in 3 unweighted
            model.Fixed = null;
            runtime.SearchStrategy = StrategyType.AIRandom;
            var taken = Enumerable.Range(0, 400).Select(_ =>
            {
                runtime.Reset();
                Assert.True(runtime.Step());
                return runtime.TemplateInstances[0].ActiveNode.ID;
            }).ToList();
            Assert.InRange(taken.Count(n => n == "b"), 180, 270);
        }
    }
}
