/*
 * Base for view models bound to Xamarin.Forms pages. It holds the web api that subclasses call and
 * raises PropertyChanged for IsBusy, IsLoaded, Title and any property a subclass routes through
 * SetProperty. Each setter passes its backing field by ref. SetProperty compares the values with
 * the type's default equality comparer and, only on a change, stores the value and calls
 * OnPropertyChanged, which gets the property's name from CallerMemberName.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MELRATOR.Services;
using Xamarin.Forms;

namespace MELRATOR.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Without an api of its own, a view model takes the one registered by App, so every view
        /// model shares one WebApi and its cached settings.
        /// </summary>
        protected IWebApi api;

        bool _isBusy;
        bool _isLoaded;
        string _title;

        public BaseViewModel() : this(null) { }

        public BaseViewModel(IWebApi api)
        {
            this.api = api ?? DependencyService.Get<IWebApi>();
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => SetProperty(ref _isLoaded, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns false and raises nothing when the value is equal, so setting IsBusy to true
        /// twice gives one event.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
