/*
 * Turns a drive or directory bound in WPF into the array of its immediate subdirectories, giving
 * null for any other value or when listing fails, such as on access denied or a drive that is not
 * ready; ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.IO;

namespace DocumentsTagger.UI
{
    /// <summary>
    /// Class that convert GetFileSysemInformation where the args are directories
    /// </summary>
    public class GetFileSysemInformationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = null;
            try
            {
                if (value is DriveInfo)
                {
                    // A drive is listed through its root directory.
                    return ((DriveInfo)value).RootDirectory.GetDirectories();
                }
                if (value is DirectoryInfo)
                {
                    result = ((DirectoryInfo)value).GetDirectories();
                }
                else
                { result = null; }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
