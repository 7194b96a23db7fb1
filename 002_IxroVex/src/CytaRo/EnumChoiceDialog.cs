using System;
using System.Windows.Controls;

namespace CytaRo
{
    /// <summary>
    /// Shows a data model and asks the user to pick one value of an enum, one button each; closing
    /// the dialog picks the last value.
    /// </summary>
    public static class EnumChoiceDialog
    {
        public static T Choose<T>(string title, object dataModel) where T : struct
        {
            PlainDialog dialog = new PlainDialog(title, null);
            dialog.Add(null, new ContentControl() { Content = dataModel });
            T[] values = (T[])Enum.GetValues(typeof(T));
            string[] names = Array.ConvertAll(values, value => value.ToString());
            int answer = dialog.Ask(names);
            return values[answer < 0 ? values.Length - 1 : answer];
        }
    }
}
