// Stand-in for the maker's PWUtil5 library: the colour mode of the user interface.
namespace PWUtil5
{
    /// <summary>
    /// The front end spells the members both ways; each pair has one value.
    /// </summary>
    public enum enumRepresentation
    {
        light = 0,
        Light = light,
        dark = 1,
        Dark = dark,
    }
}
