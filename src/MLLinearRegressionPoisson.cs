/*
 * Trains or loads a Poisson regression model that predicts one chosen label statistic from ten
 * history counts and a take count, and serves single predictions from it. The constructor picks a
 * directory for the statistic, then either loads the saved Model.zip or trains a new model.
 * Training builds an 11-slot Features vector, scales it, cross-validates an L-BFGS Poisson trainer
 * over five folds, and saves the fold model with the best R-squared. It also saves the per-slot
 * scale factors in normalizingParameters.txt. The saved model holds only the trainer's output, not
 * the feature assembly or scaling, so GetPrediction redoes the scaling by hand from that text file
 * before scoring. Both methods share currPath, mlContext and mlModel, so GetPrediction works only
 * after the constructor has set them for a case it handles.
 */
using System;
using Microsoft.ML;
using Microsoft.ML.Data;
using System.IO;
using System.Linq;
using static Microsoft.ML.TransformExtensionsCatalog;
using static Microsoft.ML.LearningPipelineExtensions;
using static Microsoft.ML.StandardTrainersCatalog;

namespace TASysTest
{
    [Serializable]
    public class MLLinearRegressionPoisson : MLmodel
    {
        /// <summary>
        /// createModel set to true forces retraining even when a saved model exists; with false,
        /// training still happens when Model.zip is missing. A statisticType that matches no case
        /// leaves currPath and mlModel unassigned.
        /// </summary>
        public MLLinearRegressionPoisson(StatisticType statisticType, bool createModel)
        {
            mlContext = new MLContext();
            // Reads LearningData rows from a space-separated file with no header row, no quoting
            // and no whitespace trimming, so columns must line up with single spaces. The data
            // view is created on every path, including the one that only loads a saved model.
            var data = mlContext.Data.LoadFromTextFile<LearningData>("Data/LearningData.txt", ' ', false, false, false);
            switch (statisticType)
            {
                
                case StatisticType.Average:
                    
                    // currPath is kept for GetPrediction, which reads the scale factors from this
                    // same directory.
                    currPath = "Models/Regression/Poisson/Average";
                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }
                    // A stored model is reused only when it exists and retraining was not
                    // requested. Only Model.zip is checked, so GetPrediction then still needs the
                    // normalizingParameters.txt left by an earlier training run in this directory.
                    if (File.Exists("Models/Regression/Poisson/Average/Model.zip") && !createModel)
                    {
                        // The loaded schema is discarded; scoring relies on GetPrediction
                        // supplying a ready Features column.
                        mlModel = mlContext.Model.Load("Models/Regression/Poisson/Average/Model.zip", out DataViewSchema schema);
                    }
                    else
                    {
                        // Slot order in Features is hist0 through hist9, then takeCount, and
                        // GetPrediction must mirror it: it pairs scale factor i with hist[i] for i
                        // below 10 and the eleventh factor with takeCount. CopyColumns writes
                        // LabelAverage into a new Label column, so the trainer's fixed label name
                        // works for every statistic.
                        var dataProcessPipeline = mlContext.Transforms.Concatenate("Features",
                              "hist0",
                              "hist1",
                              "hist2",
                              "hist3",
                              "hist4",
                              "hist5",
                              "hist6",
                              "hist7",
                              "hist8",
                              "hist9",
                              "takeCount").Append(mlContext.Transforms.CopyColumns("Label", "LabelAverage"), TransformerScope.Everything);

                        // The fitted concatenate-and-copy pipeline is used once here and is
                        // neither kept nor saved with the model.
                        var transformedData = dataProcessPipeline.Fit(data).Transform(data);
                        // Min-max statistics are gathered from up to a billion rows. The fitted
                        // transformer is stored in normTrans, but prediction uses the text file
                        // rather than this field, and normTrans stays unset when a model is
                        // loaded.
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features",
                               maximumExampleCount: 1000000000).Fit(transformedData);

                        transformedData = normTrans.Transform(transformedData);
                        // Overwrites any earlier file, because append is false. The file holds one
                        // line of the eleven Scale values separated by spaces, in Features slot
                        // order. Only the scale is written, so GetPrediction applies no offset.
                        using (var writer = new StreamWriter("Models/Regression/Poisson/Average/normalizingParameters.txt", false))
                        {
                            // Index 0 is the only column this normalizer was fitted on, Features.
                            // The cast picks the affine form, whose Scale has one entry per vector
                            // slot.
                            var parameters = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;
                            // Values are written with float.ToString in the current culture and
                            // read back by GetPrediction with float.Parse in the current culture,
                            // so both must run under the same culture settings.
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }
                        // Five-fold cross-validation trains five models, each on four fifths of
                        // the normalized rows, and scores each on its held-out fifth. L1 and L2
                        // weights of 1, a tolerance of 1e-7 and an L-BFGS history of 20 updates
                        // steer the optimizer. The estimator is the trainer alone, so each fold
                        // model expects already normalized features.
                        var cvResults = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.LbfgsPoissonRegression(
                            labelColumnName: "Label",
                            featureColumnName: "Features",
                            l1Regularization: 1.0f,
                            l2Regularization: 1.0f,
                            optimizationTolerance: 0.00000010f,
                            historySize: 20), numberOfFolds: 5, labelColumnName: "Label");
                        // The fold with the highest R-squared supplies the model. For example,
                        // with fold scores 0.61, 0.74 and 0.58 among the five, the 0.74 fold wins.
                        // No model is refitted on the full data.
                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.RSquared).
                           Select(fold => fold.Model).First();
                        // Saving with the normalized schema records Features as the input column
                        // the model reads.
                        mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/Poisson/Average/Model.zip");
                    }
                    break;
                
                case StatisticType.Median:
                    
                    // The Median case repeats the Average steps with its own directory and
                    // LabelMedian as the label source. A change to one case must be copied to the
                    // others to keep the model and scale files compatible with GetPrediction.
                    currPath = "Models/Regression/Poisson/Median";
                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }
                    if (File.Exists("Models/Regression/Poisson/Median/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Poisson/Median/Model.zip", out DataViewSchema schema);
                    }
                    else
                    {
                        // LabelMedian becomes the Label column here; the feature slot order stays
                        // the same as in every other case.
                        var dataProcessPipeline = mlContext.Transforms.Concatenate("Features",
                              "hist0",
                              "hist1",
                              "hist2",
                              "hist3",
                              "hist4",
                              "hist5",
                              "hist6",
                              "hist7",
                              "hist8",
                              "hist9",
                              "takeCount").Append(mlContext.Transforms.CopyColumns("Label", "LabelMedian"), TransformerScope.Everything);

                        var transformedData = dataProcessPipeline.Fit(data).Transform(data);
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features",
                               maximumExampleCount: 1000000000).Fit(transformedData);

                        transformedData = normTrans.Transform(transformedData);
                        using (var writer = new StreamWriter("Models/Regression/Poisson/Median/normalizingParameters.txt", false))
                        {
                            var parameters = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }
                        var cvResults = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.LbfgsPoissonRegression(
                            labelColumnName: "Label",
                            featureColumnName: "Features",
                            l1Regularization: 1.0f,
                            l2Regularization: 1.0f,
                            optimizationTolerance: 0.00000010f,
                            historySize: 20), numberOfFolds: 5, labelColumnName: "Label");
                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.RSquared).
                           Select(fold => fold.Model).First();
                        mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/Poisson/Median/Model.zip");
                    }
                    break;
                
                case StatisticType.Minimum:
                    
                    // Minimum models live under their own directory, so their Model.zip and scale
                    // file never mix with another statistic's.
                    currPath = "Models/Regression/Poisson/Minimum";
                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }
                    if (File.Exists("Models/Regression/Poisson/Minimum/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Poisson/Minimum/Model.zip", out DataViewSchema schema);
                    }
                    else
                    {
                        // LabelMin feeds the Label column for this case.
                        var dataProcessPipeline = mlContext.Transforms.Concatenate("Features",
                              "hist0",
                              "hist1",
                              "hist2",
                              "hist3",
                              "hist4",
                              "hist5",
                              "hist6",
                              "hist7",
                              "hist8",
                              "hist9",
                              "takeCount").Append(mlContext.Transforms.CopyColumns("Label", "LabelMin"), TransformerScope.Everything);

                        var transformedData = dataProcessPipeline.Fit(data).Transform(data);
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features",
                               maximumExampleCount: 1000000000).Fit(transformedData);

                        transformedData = normTrans.Transform(transformedData);
                        using (var writer = new StreamWriter("Models/Regression/Poisson/Minimum/normalizingParameters.txt", false))
                        {
                            var parameters = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }
                        var cvResults = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.LbfgsPoissonRegression(
                            labelColumnName: "Label",
                            featureColumnName: "Features",
                            l1Regularization: 1.0f,
                            l2Regularization: 1.0f,
                            optimizationTolerance: 0.00000010f,
                            historySize: 20), numberOfFolds: 5, labelColumnName: "Label");
                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.RSquared).
                           Select(fold => fold.Model).First();
                        mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/Poisson/Minimum/Model.zip");
                    }
                    break;
                
                case StatisticType.Maximum:
                    
                    // Maximum follows the same load-or-train steps under its own directory.
                    currPath = "Models/Regression/Poisson/Maximum";
                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }
                    if (File.Exists("Models/Regression/Poisson/Maximum/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Poisson/Maximum/Model.zip", out DataViewSchema schema);
                    }
                    else
                    {
                        // LabelMax feeds the Label column for this case.
                        var dataProcessPipeline = mlContext.Transforms.Concatenate("Features",
                              "hist0",
                              "hist1",
                              "hist2",
                              "hist3",
                              "hist4",
                              "hist5",
                              "hist6",
                              "hist7",
                              "hist8",
                              "hist9",
                              "takeCount").Append(mlContext.Transforms.CopyColumns("Label", "LabelMax"), TransformerScope.Everything);

                        var transformedData = dataProcessPipeline.Fit(data).Transform(data);
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features",
                               maximumExampleCount: 1000000000).Fit(transformedData);

                        transformedData = normTrans.Transform(transformedData);
                        using (var writer = new StreamWriter("Models/Regression/Poisson/Maximum/normalizingParameters.txt", false))
                        {
                            var parameters = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }
                        var cvResults = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.LbfgsPoissonRegression(
                            labelColumnName: "Label",
                            featureColumnName: "Features",
                            l1Regularization: 1.0f,
                            l2Regularization: 1.0f,
                            optimizationTolerance: 0.00000010f,
                            historySize: 20), numberOfFolds: 5, labelColumnName: "Label");
                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.RSquared).
                           Select(fold => fold.Model).First();
                        mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/Poisson/Maximum/Model.zip");
                    }
                    break;
                
                case StatisticType.MaxAndAvg:
                    
                    // MaxAndAvg follows the same pattern, with LabelMaxAvg as its label source.
                    currPath = "Models/Regression/Poisson/MaxAndAvg";
                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }
                    if (File.Exists("Models/Regression/Poisson/MaxAndAvg/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Poisson/MaxAndAvg/Model.zip", out DataViewSchema schema);
                    }
                    else
                    {
                        var dataProcessPipeline = mlContext.Transforms.Concatenate("Features",
                              "hist0",
                              "hist1",
                              "hist2",
                              "hist3",
                              "hist4",
                              "hist5",
                              "hist6",
                              "hist7",
                              "hist8",
                              "hist9",
                              "takeCount").Append(mlContext.Transforms.CopyColumns("Label", "LabelMaxAvg"), TransformerScope.Everything);

                        var transformedData = dataProcessPipeline.Fit(data).Transform(data);
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features",
                               maximumExampleCount: 1000000000).Fit(transformedData);

                        transformedData = normTrans.Transform(transformedData);
                        using (var writer = new StreamWriter("Models/Regression/Poisson/MaxAndAvg/normalizingParameters.txt", false))
                        {
                            var parameters = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;
                            writer.Write(String.Join(" ", parameters.Scale.Select(p => p.ToString()).ToArray()));
                        }
                        var cvResults = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.LbfgsPoissonRegression(
                            labelColumnName: "Label",
                            featureColumnName: "Features",
                            l1Regularization: 1.0f,
                            l2Regularization: 1.0f,
                            optimizationTolerance: 0.00000010f,
                            historySize: 20), numberOfFolds: 5, labelColumnName: "Label");
                        mlModel = cvResults.OrderByDescending(fold => fold.Metrics.RSquared).
                           Select(fold => fold.Model).First();
                        mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/Poisson/MaxAndAvg/Model.zip");
                    }
                    break;
                
            }
        }

        /// <summary>
        /// hist must have at least ten entries; only the first ten are used, and takeCount fills
        /// the eleventh slot. The method scales the inputs by the stored factors, wraps them as a
        /// TransformedLearningData row and scores that row with the saved model.
        /// </summary>
        public override float GetPrediction(int[] hist, int takeCount)
        {
            // Eleven slots match the Features vector built in the constructor.
            float[] normHist = new float[11];
            // The scale file under currPath matches mlModel only when both came from the same
            // training run for this statistic.
            using (var reader = new StreamReader(currPath + "/normalizingParameters.txt"))
            {
                int index = 0;
                // Only the first line is read. Each factor is applied by multiplication alone: for
                // example, a stored 0.125 with hist[2] = 16 gives 2.0 in slot 2. The line must
                // hold exactly eleven values, because a twelfth would index beyond normHist and
                // throw.
                foreach (string param in reader.ReadLine().Split(' '))
                {
                    if(index < 10)
                        normHist[index] = hist[index] * float.Parse(param);
                    else
                        normHist[index] = takeCount * float.Parse(param);
                    index++;
                }
            }
            // Only Features is set, since the saved model reads no other input column.
            var row = new TransformedLearningData()
            {
                Features = normHist
            };
            // A new prediction engine is built on every call rather than reused between calls.
            var predictionFunction = mlContext.Model.CreatePredictionEngine<TransformedLearningData, Prediction>(mlModel);

            var prediction = predictionFunction.Predict(row);
            return prediction.PredictedLabels;
        }
        /// <summary>
        /// Returns 0 for any hist; neither the model nor the scale file is consulted.
        /// </summary>
        public override int GetMLRelevace(int[] hist)
        {
            return 0;
        }
    }
}
