/*
 * Merges two resource dictionaries from the Privilege.UI assembly, the default UI set and the
 * light style set, into the application resources before normal startup continues.
 */
using System.Windows;

namespace Privilge.App
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Runs before base.OnStartup so the merged resources exist before the Startup event is
            // raised.
            this.LoadLanguage();
            base.OnStartup(e);
        }

        public void LoadLanguage()
        {
            ResourceDictionary resDictDef = null;
            ResourceDictionary resDictStyle = null;

            try
            {
                resDictDef = LoadComponent(new System.Uri("/Privilege.UI;component/Assets/DefaultUI.xaml", System.UriKind.Relative)) as ResourceDictionary;
                resDictStyle = LoadComponent(new System.Uri("/Privilege.UI;component/Assets/UIStyle.Light.xaml", System.UriKind.Relative)) as ResourceDictionary;
            }
            catch { }

            // If either dictionary fails to load, the exception is swallowed and the current
            // merged dictionaries are left as they are.
            if (null != resDictDef && null != resDictStyle)
            {
                if (this.Resources.MergedDictionaries.Count > 0) this.Resources.MergedDictionaries.Clear();
                this.Resources.MergedDictionaries.Add(resDictDef);
                // The style dictionary is added last, so its entries take precedence over default
                // entries that share a key.
                this.Resources.MergedDictionaries.Add(resDictStyle);
            }
        }
    }
}
