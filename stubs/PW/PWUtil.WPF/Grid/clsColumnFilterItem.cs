// Stand-in for the maker's PWUtil.WPF library: one choice of a column filter menu.
namespace PWUtil.WPF.Classes.Data
{
    public class clsColumnFilterItem
    {
        public clsColumnFilterItem(string value, object comparevalue, string imagename = null)
        {
            Value = value;
            // A choice given no compare value compares with its own text.
            CompareValue = comparevalue ?? value;
            ImageName = imagename;
        }

        /// <summary>
        /// The text shown for the choice.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// What a row's column value is compared with when the choice is ticked.
        /// </summary>
        public object CompareValue { get; private set; }

        public string ImageName { get; private set; }

        public bool UseAsFilter { get; set; }
    }
}
