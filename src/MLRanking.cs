/*
 * Builds or loads a FastTree ranking model that scores an edge from its ten histogram counts and
 * its take count, keeping one model file per statistic type under Models/Ranking. Training reads
 * Data/LearningData.txt and groups each block of 100 consecutive rows, so row 250 lands in group
 * 2. It then takes the label column of the statistic, rounds it to a whole grade and fits the
 * trainer.
 */
using Microsoft.ML;
using Microsoft.ML.Trainers.FastTree;
using System;
using System.IO;
using System.Linq;

namespace TASysTest
{
    [Serializable]
    public class MLRanking : MLmodel
    {
        public MLRanking(StatisticType statisticType, bool createModel)
        {
            mlContext = new MLContext();
            currPath = "Models/Ranking/" + statisticType;
            Directory.CreateDirectory(currPath);

            // A saved model is reused unless createModel is set; otherwise the model is retrained
            // and the file is overwritten.
            if (File.Exists(currPath + "/Model.zip") && !createModel)
            {
                mlModel = mlContext.Model.Load(currPath + "/Model.zip", out _);
            }
            else
            {
                // rows in blocks of consecutive walk steps form the groups ranked against each other
                var data = mlContext.Data.LoadFromEnumerable(mlContext.Data.CreateEnumerable<LearningData>(mlContext.Data.LoadFromTextFile<LearningData>("Data/LearningData.txt", ' '), false)
                    .Select((d, i) => new LearningDataRanking
                    {
                        hist0 = d.hist0, hist1 = d.hist1, hist2 = d.hist2, hist3 = d.hist3, hist4 = d.hist4,
                        hist5 = d.hist5, hist6 = d.hist6, hist7 = d.hist7, hist8 = d.hist8, hist9 = d.hist9, takeCount = d.takeCount,
                        LabelAverage = d.LabelAverage, LabelMedian = d.LabelMedian, LabelMin = d.LabelMin, LabelMax = d.LabelMax, LabelMaxAvg = d.LabelMaxAvg,
                        GroupId = i / 100
                    }));
                // The enum's numeric value picks the column, so a value of 1 selects LabelMedian.
                var label = new[] { "LabelAverage", "LabelMedian", "LabelMin", "LabelMax", "LabelMaxAvg" }[(int)statisticType];

                // labels are quality * 10, ranked as whole relevance grades 0..10
                var rankingData = mlContext.Transforms.Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                    .Append(mlContext.Transforms.Expression("Label", "x => round(x)", label))
                    .Append(mlContext.Transforms.Conversion.MapValueToKey("GroupId"))
                    .Fit(data).Transform(data);

                // There is one gain per grade from 0 to 10, roughly doubling as the grade rises:
                // 0, 1, 3, 7 and so on up to 1023.
                var options = new FastTreeRankingTrainer.Options { CustomGains = Enumerable.Range(0, 11).Select(i => Math.Pow(2, i) - 1).ToArray() };
                mlModel = mlContext.Ranking.Trainers.FastTree(options).Fit(rankingData);

                // Only the fitted trainer is saved, not the concatenation or label steps, so
                // whoever loads it must supply a ready Features vector.
                mlContext.Model.Save(mlModel, data.Schema, currPath + "/Model.zip");
            }
        }

        public override float GetPrediction(int[] hist, int takeCount)
        {
            // The feature order must match the Concatenate above: the ten counts first, then
            // takeCount.
            var newExample = new TransformedLearningData()
            {
                Features = hist.Take(10).Select(h => (float)h).Concat(new float[] { takeCount }).ToArray()
            };
            var predictionFunction = mlContext.Model.CreatePredictionEngine<TransformedLearningData, Prediction>(mlModel);

            return predictionFunction.Predict(newExample).PredictedLabels;
        }
    }
}
