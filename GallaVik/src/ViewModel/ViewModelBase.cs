/*
 * Base for view models, with overridable page-lifecycle hooks and a change notifier that uses the
 * caller's member name when none is given.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace GallaVik.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {

        public virtual void OnAppearing(object navigationContext)
        {

        }

        public virtual void OnDisappearing()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The local copy means the handler cannot become null between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
