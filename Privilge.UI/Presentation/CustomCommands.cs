/*
 * Declares application-wide WPF routed commands as static fields. Each command is created once,
 * with a display text, a name and this class as its owner type, and raising one routes it up the
 * element tree to any matching CommandBinding.
 */
using System.Windows.Input;

namespace Privilge.UI.Presentation
{
    public class CustomCommands
    {
        /// <summary>
        /// The first argument becomes the command's Text and the second its Name.
        /// </summary>
        public static ICommand Recommand = new RoutedUICommand("recommand", "RecommandCommand", typeof(CustomCommands));

        public static ICommand Discount = new RoutedUICommand("discount", "DiscountCommand", typeof(CustomCommands));

        public static ICommand Game = new RoutedUICommand("game", "GameCommand", typeof(CustomCommands));

        /// <summary>
        /// 关闭遮罩层
        /// </summary>
        public static ICommand CloseMask = new RoutedUICommand("closeMask", "CloseMaskCommand", typeof(CustomCommands));

        /// <summary>
        /// 打开菜单页面
        /// </summary>
        public static ICommand OpenMenu = new RoutedUICommand("openMenu", "OpenMenuCommand", typeof(CustomCommands));

        /// <summary>
        /// 游戏翻牌
        /// </summary>
        public static ICommand GameRefer = new RoutedUICommand("gameRefer", "GameReferCommand", typeof(CustomCommands));
    }
}
