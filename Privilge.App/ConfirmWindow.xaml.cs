/*
 * Yes/Cancel dialog. Yes sets DialogResult to true, which ends a ShowDialog call with true. Cancel
 * only closes the window, so ShowDialog returns false.
 */
namespace Privilge.App
{
    using Privilge.UI.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class ConfirmWindow : GeneralWindow
    {
        public ConfirmWindow()
        {
            this.InitializeComponent();
            // Passing true as handledEventsToo makes the handlers run even when the control has
            // already marked the mouse-down event handled.
            this.Yes.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.Yes_MouseLeftButtonDown), true);
            this.Cancel.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.Cancel_MouseLeftButtonDown), true);
            // Nearest-neighbour scaling keeps the Yes bitmap's pixels sharp instead of blurring
            // them.
            this.Yes.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
        }

        private void Cancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.DialogResult = true;
        }
    }
}
