using System;
using System.Runtime.Serialization;

namespace JaldeMex.SutContracts
{
    /// <summary>
    /// Minimum, maximum and average of a value over its updates, and the number of updates (NOU).
    /// </summary>
    [Serializable]
    [DataContract]
    public class MinMaxAvgNou
    {
        /// <summary>
        /// Needed by XmlSerializer.
        /// </summary>
        public MinMaxAvgNou()
        {
        }

        public MinMaxAvgNou(double firstValue)
        {
            Min = firstValue;
            Max = firstValue;
            Avg = firstValue;
            NumberOfUpdates = 1;
        }

        [DataMember]
        public double Min { get; set; }

        [DataMember]
        public double Max { get; set; }

        [DataMember]
        public double Avg { get; set; }

        [DataMember]
        public long NumberOfUpdates { get; set; }

        public void TakeNewValue(double value)
        {
            Min = Math.Min(Min, value);
            Max = Math.Max(Max, value);
            Avg = (Avg * NumberOfUpdates + value) / (NumberOfUpdates + 1);
            NumberOfUpdates++;
        }
    }
}
