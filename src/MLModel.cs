/*
 * Holds an ML.NET context, a trained transformer and a normalizer, plus nested row types for
 * loading training data and reading scores. The learning-data types map sixteen float columns by
 * position: ten histogram values, a take count and five label candidates. The ranking variant adds
 * a GroupId column. The virtual prediction methods return 0 here, so subclasses supply real
 * results.
 */
using Microsoft.ML;
using Microsoft.ML.Data;
using System;

namespace TASysTest
{
    [Serializable]
    public class MLmodel
    {
        public MLContext mlContext;
        public ITransformer mlModel;
        public Microsoft.ML.Transforms.NormalizingTransformer normTrans;


        public class LearningData
        {
            [LoadColumn(0)] public float hist0;
            [LoadColumn(1)] public float hist1;
            [LoadColumn(2)] public float hist2;
            [LoadColumn(3)] public float hist3;
            [LoadColumn(4)] public float hist4;
            [LoadColumn(5)] public float hist5;
            [LoadColumn(6)] public float hist6;
            [LoadColumn(7)] public float hist7;
            [LoadColumn(8)] public float hist8;
            [LoadColumn(9)] public float hist9;
            [LoadColumn(10)] public float takeCount;
            [LoadColumn(11)] public float LabelAverage;
            [LoadColumn(12)] public float LabelMedian;
            [LoadColumn(13)] public float LabelMin;
            [LoadColumn(14)] public float LabelMax;
            [LoadColumn(15)] public float LabelMaxAvg;
        }

        public class LearningDataRanking
        {
            [LoadColumn(0)] public float hist0;
            [LoadColumn(1)] public float hist1;
            [LoadColumn(2)] public float hist2;
            [LoadColumn(3)] public float hist3;
            [LoadColumn(4)] public float hist4;
            [LoadColumn(5)] public float hist5;
            [LoadColumn(6)] public float hist6;
            [LoadColumn(7)] public float hist7;
            [LoadColumn(8)] public float hist8;
            [LoadColumn(9)] public float hist9;
            [LoadColumn(10)] public float takeCount;
            [LoadColumn(11)] public float LabelAverage;
            [LoadColumn(12)] public float LabelMedian;
            [LoadColumn(13)] public float LabelMin;
            [LoadColumn(14)] public float LabelMax;
            [LoadColumn(15)] public float LabelMaxAvg;
            [ColumnName("GroupId")] public float GroupId;
        }


        public class TransformedLearningData
        {
            /// <summary>
            /// The span 0 to 10 is inclusive, so it covers eleven columns (hist0 to hist9 plus
            /// takeCount), which is why the vector width is 11. Column 11 becomes the single Label,
            /// which is LabelAverage in the LearningData layout.
            /// </summary>
            [VectorType(11)]
            [LoadColumn(0, 10)] public float[] Features;
            [LoadColumn(11)] public float Label;
        }

        //ColumnName attribute is used to change the column name from
        //its default value, which is the name of the field.
        public class Prediction
        {
            /// <summary>
            /// A single-valued Score output is read into one float.
            /// </summary>
            [ColumnName("Score")]
            public float PredictedLabels { get; set; }
        }

        public class PredictionMultiClass
        {
            /// <summary>
            /// Here Score is read as an array, one float per class, rather than a single value.
            /// </summary>
            [ColumnName("Score")]
            public float[] PredictedLabels { get; set; }
        }


        public String currPath = "";
        /// <summary>
        /// Its length of 11 equals the Features vector width.
        /// </summary>
        public float[] test = new float[11];


        /// <summary>
        /// The base version ignores both arguments and returns 0.
        /// </summary>
        public virtual float GetPrediction(int[] hist, int takeCount)
        {
            return 0;
        }

        public virtual int GetMLRelevace(int[] hist)
        {
            return 0;
        }
    }

    [Serializable]
    public class dummyMLRel : MLmodel
    {
        /// <summary>
        /// Returns 1 for any input, including null, because hist is never read.
        /// </summary>
        public override int GetMLRelevace(int[] hist)
        {
            return 1;
        }
    }
}
