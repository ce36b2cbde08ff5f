/*
 * Holds a string for binding, plus a flag derived from it that is true only while the string
 * equals "Tortoise".
 */
using ElreVel.UI.WPF;

namespace PrintHub.ViewModel
{
    public class TortoiseViewModel : ViewModelBase
    {
        private string _backedBinding = "Tortoise";

        public TortoiseViewModel()
        {
        }

        public string BackedBinding
        {
            get { return _backedBinding; }
            set
            {
                _backedBinding = value;
                OnPropertyChanged("BackedBinding");
                // CalculatedBinding derives from BackedBinding, so it is announced too.
                OnPropertyChanged("CalculatedBinding");
            }
        }

        public bool CalculatedBinding => BackedBinding == "Tortoise";
    }
}
