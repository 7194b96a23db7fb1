using System.Collections.ObjectModel;
using SolneTor;

namespace Converter
{
    /// <summary>
    /// Logic of the converter tab: the files waiting to be converted. The encoder is an outside
    /// engine not linked here.
    /// </summary>
    public class ConverterBusinessLogic
    {
        public ObservableCollection<ConverterTrack> Tracks { get; private set; }

        public ConverterBusinessLogic()
        {
            Tracks = new ObservableCollection<ConverterTrack>();
        }
    }
}
