/*
 * Binding converter that builds the try-button caption. For the parameter "TRY_BUTTON_CAPTION", it
 * puts the bound value into the translated format stored under BuyNowDlg_Button_Try_Caption. For
 * any other parameter, it returns the value's string form. The dictionary is cached in a static
 * field shared by all instances.
 */
#pragma warning disable 1591

namespace Dialog_API
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    internal class StringWithTranslatableFormatWithOneParameterConverter : IValueConverter
    {
        /// <summary>
        /// Stays null after a failed load, so every later Convert call tries to load it again.
        /// </summary>
        private static ResourceDictionary Res;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Res == null)
            {
                try
                {
                    // Load errors are swallowed; with no dictionary, the try caption comes out
                    // empty and the other parameters still pass through.
                    Res = Application.LoadComponent(new Uri("IxroVex;component/DialogAPI/Dialogs/BuyNowResources.xaml", UriKind.Relative)) 
                        as ResourceDictionary;
                }
                catch (Exception)
                {
                }
            }

            string ret = string.Empty;
            string valueStringConverted = string.Empty;
            // A null value becomes an empty string in the pass-through branch.
            if (value != null)
            {
                valueStringConverted = value.ToString();
            }

            string parameterString = parameter as string;

            string formatTranslatableString = null;
            if (Res != null && Res.Contains("BuyNowDlg_Button_Try_Caption"))
            {
                formatTranslatableString = Res["BuyNowDlg_Button_Try_Caption"] as string;
            }

            if (!string.IsNullOrEmpty(parameterString) && parameterString == "TRY_BUTTON_CAPTION")
            {
                if (string.IsNullOrEmpty(formatTranslatableString))
                {
                    ret = ""; // do not display anything
                }
                else
                {
                    // The raw value fills {0}. For example, the format "Try {0} free" and the
                    // value "Light" give "Try Light free", and a null value fills it with nothing.
                    ret = string.Format(formatTranslatableString, value);
                }
            }
            else
            {
                ret = valueStringConverted; // pass converted, source string
            }

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("StringWithTranslatableFormatWithOneParameterConverter ConvertBack not supported!");
        }
    }
}
