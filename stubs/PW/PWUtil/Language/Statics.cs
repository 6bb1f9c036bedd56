// Stand-in for the maker's PWUtil.Language library: the language shared by all parts of the program.
namespace PWUtil.Language
{
    public static class Statics
    {
        /// <summary>
        /// The language the program has set for everyone.
        /// </summary>
        public static Classes.Language Language { get; set; }
    }
}
