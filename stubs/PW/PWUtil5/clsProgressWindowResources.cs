// Stand-in for the maker's PWUtil5 library: the texts a progress window shows.
namespace PWUtil5
{
    /// <summary>
    /// Title of the progress window and the two lines of state text under it.
    /// </summary>
    public class clsProgressWindowResources
    {
        public clsProgressWindowResources()
            : this("")
        {
        }

        public clsProgressWindowResources(string title)
        {
            Title = title;
            State1 = "";
            State2 = "";
        }

        public string Title { get; set; }

        public string State1 { get; set; }

        public string State2 { get; set; }
    }
}
