/*
 * Status block of the tab-list response. All fields are kept as strings.
 */
namespace Privilge.App.Model
{
    using System;

    [Serializable]
    public class MetaData
    {
        public string result { get; set; }

        public string lastupdate { get; set; }

        public string count { get; set; }
    }
}
