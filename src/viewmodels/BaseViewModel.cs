/*
 * Supplies view models for pages. The base class raises PropertyChanged only when a setter routed
 * through SetProperty actually changes its value. The derived classes keep the GameState passed in
 * by the caller. MainPageViewModel fills an observable list with five blank player slots at
 * construction, so bound lists see every entry from the start, while PlayGameViewModel only stores
 * the shared state reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using manager2020.models;

namespace manager2020.viewmodels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Returns false and raises nothing when the new value equals the stored one by the type's
        /// default comparer, so setting Title to the same string twice notifies only once.
        /// Otherwise it stores the value, runs onChanged and then notifies, so onChanged runs
        /// before listeners see the change. CallerMemberName supplies the calling property's name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local means a handler unsubscribing between the null check
            // and the call cannot leave it null.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
    
    /// <summary>
    /// О каждом находящемся в игре игроке 
    /// </summary>
    public struct TPlayerDef
    {
        /// <summary>
        /// TPlayerDef is a struct, so an entry read from players is a copy, and changing its fields
        /// does not alter the stored item until it is written back.
        /// </summary>
        private string sIcon;

        public string icon
        {
            get { return sIcon; }
            set { sIcon = value; }
        }

        public string name;
        public bool on;
    }

    /// <summary>
    /// Данные для окна определения количества игроков
    /// </summary>
    public class MainPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Всегда есть 5 игроков
        /// </summary>
        private int playersCount = 5;

        /// <summary>
        /// Определения 5 игроков
        /// </summary>
        public ObservableCollection<TPlayerDef> players { get; set; }

        /// <summary>
        /// Сылка на модель игры
        /// </summary>
        GameState gameState;

        public MainPageViewModel(GameState state)
        {
            gameState = state;
            players = new ObservableCollection<TPlayerDef>();
            for (int i = 0; i < playersCount; i++)
            {
                TPlayerDef playerDef = new TPlayerDef
                {
                    icon = "address.png",
                    name = null, on = false
                };
                players.Add(playerDef);
            }

            gameState.sTest = "test2";
        }
    }

    public class PlayGameViewModel : BaseViewModel
    {
        ///<summary> Ссылка на модель игры </summary>
        public GameState gameState;

        public PlayGameViewModel(GameState state)
        {
            gameState = state;
        }
    }

    public class ConjuncturePageViewModel : BaseViewModel
    {
        public ConjuncturePageViewModel()
        {
        }
    }
}
