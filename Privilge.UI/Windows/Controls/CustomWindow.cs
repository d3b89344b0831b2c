namespace Privilge.UI.Windows.Controls
{
    using Privilge.UI.Presentation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// The main window frame: header with logo, tabs and menu, drawn by the CustomWindow template
    /// in Assets/DefaultUI.xaml.
    /// </summary>
    public class CustomWindow : Window
    {
        protected Grid logoGrid;

        public CustomWindow()
        {
            this.SetResourceReference(StyleProperty, typeof(CustomWindow));
            this.CommandBindings.Add(new CommandBinding(CustomCommands.OpenMenu, (s, e) =>
            {
                if (this.Menu != null)
                {
                    this.Menu.IsOpen = true;
                }
            }));
            this.CommandBindings.Add(new CommandBinding(CustomCommands.CloseMask, (s, e) =>
            {
                Popup mask = this.GetTemplateChild("LayerMask") as Popup;
                if (mask != null)
                {
                    mask.IsOpen = false;
                }
            }));
        }

        public bool IsLogoGridSelect { get; set; }

        public ContextMenu Menu { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.logoGrid = this.GetTemplateChild("logo") as Grid;
            if (this.logoGrid != null)
            {
                this.logoGrid.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(this.logoGrid_MouseDown), true);
            }
            FrameworkElement openMenu = this.GetTemplateChild("openMenu") as FrameworkElement;
            if (openMenu != null)
            {
                this.Menu = openMenu.ContextMenu;
            }
        }

        protected virtual void logoGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SetUserCenterSelectedStatus();
        }

        /// <summary>
        /// Marks the logo area (the user centre) as the selected header item.
        /// </summary>
        public void SetUserCenterSelectedStatus()
        {
            this.IsLogoGridSelect = true;
            if (this.logoGrid != null)
            {
                this.logoGrid.SetResourceReference(Panel.BackgroundProperty, "SelectedBrush");
            }
        }

        /// <summary>
        /// Clears the logo area's highlight unless it is the selected item.
        /// </summary>
        public void LogoGridMoveLeave()
        {
            if (!this.IsLogoGridSelect && this.logoGrid != null)
            {
                this.logoGrid.Background = System.Windows.Media.Brushes.Transparent;
            }
        }
    }
}
