/*
 * Holds the state of one restore entry (a file string, a yes/no flag, a DateiDatum string and a
 * string collection) and raises PropertyChanged from each setter, so listeners such as bound views
 * see every assignment.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace QuadaRix.Model
{
    public class EntityRestoreFiles : INotifyPropertyChanged
    {
        private string _fileToRestore;
        private bool _restoreYes;
        private string _dateiDatum;
        private ObservableCollection<string> _responsibilities;

        public string FileToRestore
        {
            set
            {
                // The field is stored before Changed fires, so handlers that read the property get
                // the new value; the event fires even when the value is unchanged.
                _fileToRestore = value; Changed("FileToRestore");
            }
            get
            {
                return _fileToRestore;
            }
        }
        public bool RestoreYes
        {
            set
            {
                _restoreYes = value; Changed("RestoreYes");
            }
            get
            {
                return _restoreYes;
            }
        }
        public string DateiDatum
        {
            set
            {
                _dateiDatum = value; Changed("DateiDatum");
            }
            get
            {
                return _dateiDatum;
            }
        }
        public ObservableCollection<string> Responsibilities
        {
            set
            {
                // Swapping the whole collection raises this event, but adding or removing items
                // raises only the collection's own CollectionChanged.
                _responsibilities = value; Changed("Responsibilities");
            }
            get
            {
                return _responsibilities;
            }
        }
        private void Changed(string propertyName)
        {
            // With no subscribers the event is null, and invoking it would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
