/*
 * Trains or loads a multiclass classifier that predicts one rounded statistic from a ten-bin
 * histogram plus a take count. The constructor reads LearningData.txt and rounds the five label
 * columns. For the chosen StatisticType it then either loads Model.zip from that statistic's
 * folder or trains a new model: it builds key-mapped labels, min-max scales the eleven features,
 * writes the per-feature scales to normalizingParameters.txt, cross-validates an L-BFGS
 * maximum-entropy trainer and saves the best fold. GetPrediction later uses the currPath set here
 * and that scales file, and it applies the scaling by hand because the saved model holds only the
 * fitted classifier. Both methods share mlContext and mlModel.
 */
using Microsoft.ML;
using Microsoft.ML.Data;
using Microsoft.ML.Transforms;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;

namespace TASysTest {
    /// <summary>
    /// The constructor does all loading or training, so GetPrediction can be called as soon as it
    /// returns for one of the five handled statistic types.
    /// </summary>
    [Serializable()]
    public class MLMultiClassification : MLmodel {
        //  ------------------------------------------------
        //  define path to model and create model directory
        public MLMultiClassification(StatisticType statisticType, bool createModel) {
            // A single context serves both training here and the prediction engine built later in
            // GetPrediction.
            mlContext = new MLContext();

            //  load data
            IDataView textLoader =
                mlContext.Data.LoadFromTextFile<LearningData>("Data/LearningData.txt", ' ', false, false, false, false);
            // With reuseRowObject set to true the enumerable may hand back the same LearningData
            // instance for every row, which is why the loop below builds a fresh object per row
            // instead of keeping these.
            IEnumerable<LearningData> learningData = mlContext.Data.CreateEnumerable<LearningData>(textLoader, true);

            //  копия learningData с округленными значениями
            List<LearningData> roundedLearningData = new List<LearningData>();
            foreach (LearningData data in learningData) {
                // Each label becomes a whole number by adding 0.5 and truncating, e.g. 2.5 gives 3
                // and 2.49 gives 2; truncation goes toward zero, so -0.7 gives 0. Values that
                // differ only in their fraction therefore fall into the same class.
                roundedLearningData.Add(new LearningData() {
                    LabelAverage = (int)(data.LabelAverage + 0.5),
                    LabelMax = (int)(data.LabelMax + 0.5),
                    LabelMedian = (int)(data.LabelMedian + 0.5),
                    LabelMin = (int)(data.LabelMin + 0.5),
                    LabelMaxAvg = (int)(data.LabelMaxAvg + 0.5),
                    hist0 = data.hist0,
                    hist1 = data.hist1,
                    hist2 = data.hist2,
                    hist3 = data.hist3,
                    hist4 = data.hist4,
                    hist5 = data.hist5,
                    hist6 = data.hist6,
                    hist7 = data.hist7,
                    hist8 = data.hist8,
                    hist9 = data.hist9,
                    takeCount = data.takeCount
                });
            }
            // The in-memory view of the rounded rows replaces the file view; it is both the
            // training input and the schema saved with the model.
            textLoader = mlContext.Data.LoadFromEnumerable(roundedLearningData);

            // Only these five statistic types are handled; any other value leaves currPath and
            // mlModel unassigned.
            switch (statisticType) {
                case StatisticType.Average:
                    // currPath is kept for GetPrediction, which reads the scales file from this
                    // folder.
                    currPath = "Models/Classification/Average";
                    if (!Directory.Exists(currPath)) {
                        Directory.CreateDirectory(currPath);
                    }

                    // createModel set to true forces retraining and overwrites Model.zip and the
                    // scales file even when a model exists. Loading sets no normalizer, so the
                    // scales file from an earlier training run must still be in this folder for
                    // GetPrediction to work.
                    if (File.Exists("Models/Classification/Average/Model.zip") && !createModel) {
                        mlModel = mlContext.Model.Load("Models/Classification/Average/Model.zip", out var modelInputSchema);
                    } else {
                        // Features packs the ten histogram bins and takeCount into one 11-slot
                        // vector in that order, which GetPrediction mirrors. The chosen label is
                        // copied to Label and mapped to keys numbered in the order its values are
                        // first met.
                        IDataView trainingData = mlContext.Transforms
                            .Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                            .Append(
                            mlContext.Transforms.CopyColumns("Label", "LabelAverage"), TransformerScope.Everything)                            //  output label definition
                            .Append(
                            mlContext.Transforms.Conversion.MapValueToKey("Label"), TransformerScope.Everything)                         //  map label values to keys
                            .Fit(textLoader).Transform(textLoader);

                        // fixZero keeps zero mapped to zero, so each slot is scaled by one factor
                        // with no offset, and GetPrediction can rebuild the step as value times
                        // scale. For example, a slot ranging from 0 to 50 gets scale 0.02. The
                        // large example cap lets all rows be scanned for min and max.
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features", maximumExampleCount: 1000000000, fixZero: true).Fit(trainingData);

                        trainingData = normTrans.Transform(trainingData);

                        // Overwrites the file with one line of the 11 scales separated by single
                        // spaces, written in the current culture's number format, which
                        // Single.Parse in GetPrediction also uses.
                        using (StreamWriter writer = new StreamWriter("Models/Classification/Average/normalizingParameters.txt", false)) {
                            // Index 0 is the only normalized column, Features; its affine
                            // parameters carry one Scale entry per slot.
                            var parameters = (NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0);
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        // Five folds, each trained on four fifths of the normalized rows and
                        // scored on the rest. The trainer is passed alone, so every fold model
                        // expects an already-normalized Features vector.
                        var cvResults = mlContext.MulticlassClassification
                            .CrossValidate(
                            trainingData,
                            mlContext.MulticlassClassification.Trainers.LbfgsMaximumEntropy(),
                            5, "Label");

                        // The fold with the highest micro-accuracy wins; its model was trained on
                        // four fifths of the data.
                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.MicroAccuracy).Select(fold => fold.Model).ToArray()[0];

                        // Saved with the schema of the rounded data view, not of the transformed
                        // training data.
                        mlContext.Model.Save(mlModel, textLoader.Schema, "Models/Classification/Average/Model.zip");
                    }
                    break;

                case StatisticType.Median:
                    // Same steps as the Average case, with LabelMedian as the label and the Median
                    // folder for the model and the scales file.
                    currPath = "Models/Classification/Median";
                    if (!Directory.Exists(currPath)) {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Classification/Median/Model.zip") && !createModel) {
                        mlModel = mlContext.Model.Load("Models/Classification/Median/Model.zip", out var modelInputSchema);
                    } else {
                        IDataView trainingData = mlContext.Transforms
                            .Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                            .Append(
                            mlContext.Transforms.CopyColumns("Label", "LabelMedian"), TransformerScope.Everything)                            //  output label definition
                            .Append(
                            mlContext.Transforms.Conversion.MapValueToKey("Label"), TransformerScope.Everything)                         //  map label values to keys
                            .Fit(textLoader).Transform(textLoader);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features", maximumExampleCount: 1000000000, fixZero: true).Fit(trainingData);

                        trainingData = normTrans.Transform(trainingData);

                        using (StreamWriter writer = new StreamWriter("Models/Classification/Median/normalizingParameters.txt", false)) {
                            var parameters = (NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0);
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var cvResults = mlContext.MulticlassClassification
                            .CrossValidate(
                            trainingData,
                            mlContext.MulticlassClassification.Trainers.LbfgsMaximumEntropy(),
                            5, "Label");

                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.MicroAccuracy).Select(fold => fold.Model).ToArray()[0];
                        mlContext.Model.Save(mlModel, textLoader.Schema, "Models/Classification/Median/Model.zip");
                    }
                    break;

                case StatisticType.Minimum:
                    // Same steps as the Average case, with LabelMin as the label and the Minimum
                    // folder for the model and the scales file.
                    currPath = "Models/Classification/Minimum";
                    if (!Directory.Exists(currPath)) {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Classification/Minimum/Model.zip") && !createModel) {
                        mlModel = mlContext.Model.Load("Models/Classification/Minimum/Model.zip", out var modelInputSchema);
                    } else {
                        IDataView trainingData = mlContext.Transforms
                            .Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                            .Append(
                            mlContext.Transforms.CopyColumns("Label", "LabelMin"), TransformerScope.Everything)                            //  output label definition
                            .Append(
                            mlContext.Transforms.Conversion.MapValueToKey("Label"), TransformerScope.Everything)                         //  map label values to keys
                            .Fit(textLoader).Transform(textLoader);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features", maximumExampleCount: 1000000000, fixZero: true).Fit(trainingData);

                        trainingData = normTrans.Transform(trainingData);

                        using (StreamWriter writer = new StreamWriter("Models/Classification/Minimum/normalizingParameters.txt", false)) {
                            var parameters = (NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0);
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var cvResults = mlContext.MulticlassClassification
                            .CrossValidate(
                            trainingData,
                            mlContext.MulticlassClassification.Trainers.LbfgsMaximumEntropy(),
                            5, "Label");

                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.MicroAccuracy).Select(fold => fold.Model).ToArray()[0];
                        mlContext.Model.Save(mlModel, textLoader.Schema, "Models/Classification/Minimum/Model.zip");
                    }
                    break;

                case StatisticType.Maximum:
                    // Same steps as the Average case, with LabelMax as the label and the Maximum
                    // folder for the model and the scales file.
                    currPath = "Models/Classification/Maximum";
                    if (!Directory.Exists(currPath)) {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Classification/Maximum/Model.zip") && !createModel) {
                        mlModel = mlContext.Model.Load("Models/Classification/Maximum/Model.zip", out var modelInputSchema);
                    } else {
                        IDataView trainingData = mlContext.Transforms
                            .Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                            .Append(
                            mlContext.Transforms.CopyColumns("Label", "LabelMax"), TransformerScope.Everything)                            //  output label definition
                            .Append(
                            mlContext.Transforms.Conversion.MapValueToKey("Label"), TransformerScope.Everything)                         //  map label values to keys
                            .Fit(textLoader).Transform(textLoader);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features", maximumExampleCount: 1000000000, fixZero: true).Fit(trainingData);

                        trainingData = normTrans.Transform(trainingData);

                        using (StreamWriter writer = new StreamWriter("Models/Classification/Maximum/normalizingParameters.txt", false)) {
                            var parameters = (NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0);
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var cvResults = mlContext.MulticlassClassification
                            .CrossValidate(
                            trainingData,
                            mlContext.MulticlassClassification.Trainers.LbfgsMaximumEntropy(),
                            5, "Label");

                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.MicroAccuracy).Select(fold => fold.Model).ToArray()[0];
                        mlContext.Model.Save(mlModel, textLoader.Schema, "Models/Classification/Maximum/Model.zip");
                    }
                    break;

                case StatisticType.MaxAndAvg:
                    // Same steps as the Average case, with LabelMaxAvg as the label and the
                    // MaxAndAvg folder for the model and the scales file.
                    currPath = "Models/Classification/MaxAndAvg";
                    if (!Directory.Exists(currPath)) {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Classification/MaxAndAvg/Model.zip") && !createModel) {
                        mlModel = mlContext.Model.Load("Models/Classification/MaxAndAvg/Model.zip", out var modelInputSchema);
                    } else {
                        IDataView trainingData = mlContext.Transforms
                            .Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                            .Append(
                            mlContext.Transforms.CopyColumns("Label", "LabelMaxAvg"), TransformerScope.Everything)                            //  output label definition
                            .Append(
                            mlContext.Transforms.Conversion.MapValueToKey("Label"), TransformerScope.Everything)                         //  map label values to keys
                            .Fit(textLoader).Transform(textLoader);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features", maximumExampleCount: 1000000000, fixZero: true).Fit(trainingData);

                        trainingData = normTrans.Transform(trainingData);

                        using (StreamWriter writer = new StreamWriter("Models/Classification/MaxAndAvg/normalizingParameters.txt", false)) {
                            var parameters = (NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0);
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var cvResults = mlContext.MulticlassClassification
                            .CrossValidate(
                            trainingData,
                            mlContext.MulticlassClassification.Trainers.LbfgsMaximumEntropy(),
                            5, "Label");

                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.MicroAccuracy).Select(fold => fold.Model).ToArray()[0];
                        mlContext.Model.Save(mlModel, textLoader.Schema, "Models/Classification/MaxAndAvg/Model.zip");
                    }
                    break;
            }
        }

        //  ------------------------------------------------
        //  make prediction
        public override float GetPrediction(int[] hist, int takeCount) {
            // Slots 0 to 9 take the histogram bins and slot 10 takes the take count, matching the
            // order of the Features concatenation in training.
            float[] transformedHist = new float[11];
            // Reads the scales written during training from the folder chosen in the constructor,
            // opening the file again on each call.
            using (StreamReader reader = new StreamReader(currPath + "/normalizingParameters.txt")) {
                int i = 0;
                // Only the first line is read, and it is expected to hold the 11 numbers written
                // during training; hist needs at least ten entries.
                foreach (var num in reader.ReadLine().Split(new char[] { ' ' })) {
                    // Multiplying by the stored scale reproduces the fixZero min-max
                    // normalization, e.g. a bin value of 25 with scale 0.02 becomes 0.5.
                    if (i < 10) transformedHist[i] = hist[i] * Single.Parse(num);
                    else transformedHist[i] = takeCount * Single.Parse(num);
                    i++;
                }
            }
            // Features is already normalized, which is the input the saved classifier was trained
            // on.
            var data = new TransformedLearningData() { Features = transformedHist };

            // The engine is built from mlModel on every call.
            var predictionEngine = mlContext.Model.CreatePredictionEngine<TransformedLearningData, PredictionMultiClass>(mlModel);
            PredictionMultiClass classificationResult = predictionEngine.Predict(data);

            float maxProbability = 0.0f;
            int labelIndex = 0;

            // Finds the index of the highest score. Strict less-than keeps the first index on
            // ties, and index 0 is kept if no score exceeds zero.
            for (int i = 0; i < classificationResult.PredictedLabels.Count(); i++) {
                if (maxProbability < classificationResult.PredictedLabels[i]) {
                    maxProbability = classificationResult.PredictedLabels[i];
                    labelIndex = i;
                }
            }
            // score i belongs to the i-th label value met in the learning data, not to the value i
            VBuffer<float> labels = default;
            // The key values of PredictedLabel list the original rounded label values in key
            // order. For example, if the training rows met labels 3, 1, 2 in that order and index
            // 0 scores highest, 3 is returned as a float.
            predictionEngine.OutputSchema["PredictedLabel"].GetKeyValues(ref labels);
            return labels.GetItemOrDefault(labelIndex);
        }

        /// <summary>
        /// Always returns 0, and the histogram is never read.
        /// </summary>
        public override int GetMLRelevace(int[] hist) {
            int optimRelevance = 0;

            return optimRelevance;
        }
    }
}
