/*
 * Holds three lines of text for one list item and raises PropertyChanged with a property's name
 * only when its setter receives a different value.
 */
using System.ComponentModel;


namespace Avatar_Downloader
{
    public class ItemViewModel : INotifyPropertyChanged
    {
        private string _lineOne;
        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                // Strings compare by content here, so assigning equal text raises no event.
                if (value != _lineOne)
                {
                    _lineOne = value;
                    // This name must match the property name exactly, or bound controls will not
                    // refresh.
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        private string _lineTwo;
        public string LineTwo
        {
            get
            {
                return _lineTwo;
            }
            set
            {
                if (value != _lineTwo)
                {
                    _lineTwo = value;
                    NotifyPropertyChanged("LineTwo");
                }
            }
        }

        private string _lineThree;
        public string LineThree
        {
            get
            {
                return _lineThree;
            }
            set
            {
                if (value != _lineThree)
                {
                    _lineThree = value;
                    NotifyPropertyChanged("LineThree");
                }
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // after the null check cannot cause a null reference on the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
