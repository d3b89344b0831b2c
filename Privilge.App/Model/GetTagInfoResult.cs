/*
 * JSON shape of the tab-list response.
 */
namespace Privilge.App.Model
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class GetTagInfoResult
    {
        public List<TagInfo> tabs { get; set; }

        /// <summary>
        /// GetTagInfo accepts the tabs only when result is "pass".
        /// </summary>
        public MetaData metaData { get; set; }
    }
}
