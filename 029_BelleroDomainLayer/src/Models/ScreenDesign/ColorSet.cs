/*
 * Holds a color set built from a loosely typed dictionary. The constructor takes the name from its
 * "Name" entry and copies its "ColorList" entries into an internal string-keyed map, which
 * GetColors exposes and GetColorValue reads as integers. Setting the display name raises
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    using Interface = Bellero.DomainLayer.Interface.Models.ScreenDesign;

    public class ColorSet : Interface.IColorSet, INotifyPropertyChanged
    {
        private string _displayName;
        private int _id;
        private string _name;

        /// <summary>
        /// Keys are index numbers as invariant-culture strings; values are whatever the source held
        /// and are parsed only on read.
        /// </summary>
        private Dictionary<string, object> contents;

        public ColorSet()
        {
            contents = new Dictionary<string, object>();
        }

        public ColorSet(int id, IDictionary<string, object> data)
        {
            contents = new Dictionary<string, object>();

            _id = id;

            // A missing "Name" leaves Name null, and a missing or non-dictionary "ColorList"
            // leaves the set empty.
            SetName(data);
            SetColorValue(data);
        }

        public string ColorSetDisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(""));
            }
        }

        public int Id => _id;

        public string Name => _name;

        public IDictionary<string, object> GetColors()
        {
            // Returns the live map, so a caller's edits change what GetColorValue reads.
            return contents;
        }

        public int GetColorValue(int index)
        {
            // Index 0 reads entry "2" instead, so GetColorValue(0) and GetColorValue(2) agree.
            if (index == 0)
            {
                index = 2;
            }

            if (contents.TryGetValue(index.ToString(CultureInfo.InvariantCulture), out var value) && int.TryParse(value.ToString(), out var color))
            {
                return color;
            }

            // A missing entry, or a value whose text isn't an integer (e.g. "red"), gives 0.
            return 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        private void SetColorValue(IDictionary<string, object> data)
        {
            if (data.TryGetValue("ColorList", out var value))
            {
                if (value is IDictionary<string, object> colorList)
                {
                    foreach (var item in colorList)
                    {
                        // Add cannot meet a duplicate here, because the source keys are unique and
                        // contents starts empty.
                        contents.Add(item.Key, item.Value);
                    }
                }
            }
        }

        private void SetName(IDictionary<string, object> data)
        {
            // Version 4.0 から　Nameのみ
            if (data.TryGetValue("Name", out var value))
            {
                _name = value.ToString();
            }
        }
    }
}
