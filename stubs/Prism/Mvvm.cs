// Stand-in for Prism.Mvvm: property-changed notification and the view model resolver's registration.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class ViewModelLocationProvider
    {
        /// <summary>
        /// Maps a view type to its view model type; nothing in this program asks for it yet.
        /// </summary>
        public static Func<Type, Type> DefaultViewTypeToViewModelTypeResolver { get; private set; }

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> resolver)
        {
            DefaultViewTypeToViewModelTypeResolver = resolver;
        }
    }
}
