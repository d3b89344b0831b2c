/*
 * Bindable tab model for the UI. Every setter goes through SetProperty, so PropertyChanged fires
 * only when a value actually changes. IsSelected is a string, and the view-model writes "True" or
 * "False" to it.
 */
namespace Privilge.App.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;

    public class TitleTagInfo : INotifyPropertyChanged
    {
        private bool accept_MachineInfo;
        private bool accept_Token;
        private int index;
        private string isSelected;
        private string menuTitle;
        private Brush mouseEnterIcon;
        private Brush normalIcon;
        private string parameter_method;
        private string section;
        private string url;

        public event PropertyChangedEventHandler PropertyChanged;

        public Brush NormalIcon
        {
            get
            {
                return this.normalIcon;
            }
            set
            {
                // The property name is passed explicitly, so the CallerMemberName default is never
                // relied on.
                this.SetProperty<Brush>(ref this.normalIcon, value, "NormalIcon");
            }
        }

        public Brush MouseEnterIcon
        {
            get
            {
                return this.mouseEnterIcon;
            }
            set
            {
                this.SetProperty<Brush>(ref this.mouseEnterIcon, value, "MouseEnterIcon");
            }
        }

        public string MenuTitle
        {
            get
            {
                return this.menuTitle;
            }
            set
            {
                this.SetProperty<string>(ref this.menuTitle, value, "MenuTitle");
            }
        }

        public string IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.SetProperty<string>(ref this.isSelected, value, "IsSelected");
            }
        }

        public string Parameter_method
        {
            get
            {
                return this.parameter_method;
            }
            set
            {
                this.SetProperty<string>(ref this.parameter_method, value, "Parameter_method");
            }
        }

        public bool Accept_MachineInfo
        {
            get
            {
                return this.accept_MachineInfo;
            }
            set
            {
                this.SetProperty<bool>(ref this.accept_MachineInfo, value, "Accept_MachineInfo");
            }
        }

        public bool Accept_Token
        {
            get
            {
                return this.accept_Token;
            }
            set
            {
                this.SetProperty<bool>(ref this.accept_Token, value, "Accept_Token");
            }
        }

        public string Section
        {
            get
            {
                return this.section;
            }
            set
            {
                this.SetProperty<string>(ref this.section, value, "Section");
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.SetProperty<int>(ref this.index, value, "Index");
            }
        }

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.SetProperty<string>(ref this.url, value, "Url");
            }
        }

        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default, so setting the same value twice raises
        /// only one notification. Brushes compare by reference, so assigning a new brush always
        /// notifies.
        /// </summary>
        protected void SetProperty<T>(ref T item, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(item, value))
            {
                item = value;
                this.RaisePropertyChanged(propertyName);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber that unsubscribes between the null
            // check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
