/*
 * Base for view models; it notifies WPF bindings of a changed property by name and raises nothing
 * when no handler is attached.
 */
using System.ComponentModel;

namespace Relay.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
