// Stand-in for the maker's PWUtil.WPF library: one row of a message list.
using System;
using PWID.Classes;

namespace PWUtil.WPF.Classes.ViewModel
{
    /// <summary>
    /// When, from where and what of one entry of the core's error list.
    /// </summary>
    public class clsLogListItem : clsVMGridRowItemBase
    {
        public clsLogListItem(QuaneVelErrorDescriptor error)
        {
            TimeStamp = error.TimeStamp;
            Source = error.Source;
            Description = error.Description;
        }

        public DateTime TimeStamp { get; private set; }

        public string Source { get; private set; }

        public string Description { get; private set; }
    }
}
