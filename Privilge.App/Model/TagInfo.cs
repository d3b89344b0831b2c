/*
 * One tab as sent by the server. ConvertToTab reads the accept_ flags as "yes" (any case) or
 * anything else. index sets the tab order and the icon file names.
 */
namespace Privilge.App.Model
{
    using System;

    [Serializable]
    public class TagInfo
    {
        public int index { get; set; }

        public string title { get; set; }

        public string url { get; set; }

        public string picture_Url { get; set; }

        public string picture_Selected_Url { get; set; }

        public string section { get; set; }

        public string accept_Token { get; set; }

        public string accept_MachineInfo { get; set; }

        public string parameter_Method { get; set; }
    }
}
