namespace Privilge.UI.Windows.Controls
{
    using System.Windows;

    /// <summary>
    /// A dialog window drawn by the GeneralWindow style in Assets/DefaultUI.xaml.
    /// </summary>
    public class GeneralWindow : Window
    {
        public GeneralWindow()
        {
            this.SetResourceReference(StyleProperty, typeof(GeneralWindow));
        }
    }
}
