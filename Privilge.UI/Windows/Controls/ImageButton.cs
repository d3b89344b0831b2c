namespace Privilge.UI.Windows.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A button drawn by the ImageButton style in Assets/DefaultUI.xaml.
    /// </summary>
    public class ImageButton : Button
    {
        public ImageButton()
        {
            this.SetResourceReference(StyleProperty, typeof(ImageButton));
        }
    }
}
