using System.Globalization;
using System.Windows;
using System.Windows.Media;
using BRASANO.Core.Contracts;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>
    /// Reads the "PipePoints" value of a pipe: the points as "x,y" pairs separated by spaces,
    /// in the invariant culture (the form <see cref="PointCollection.ToString()"/> writes).
    /// </summary>
    public class PipePointsValueDeserializationConverter : IPropertyValueDeserializationConverter
    {
        public object Deserialize(string serializedValue)
        {
            var points = new PointCollection();
            if (string.IsNullOrWhiteSpace(serializedValue))
            {
                return points;
            }

            foreach (var pair in serializedValue.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                var coordinates = pair.Split(',');
                points.Add(new Point(
                    double.Parse(coordinates[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                    double.Parse(coordinates[1], NumberStyles.Float, CultureInfo.InvariantCulture)));
            }

            return points;
        }
    }
}
