/*
 * Gives view models one PropertyChanged event. When OnPropertyChanged is called inside a property
 * setter, CallerMemberName fills in that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ElreVel.UI.WPF
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
