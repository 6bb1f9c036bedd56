// Stand-in for the maker's PWID library: display information of an object (name, maker, icons).
using System.Drawing;

namespace PWID.Interfaces
{
    public interface IQuaneVelInfomation
    {
        string Name { get; }

        string Description { get; }

        string Company { get; }

        Icon CompanyIcon { get; }

        Icon Icon { get; }
    }
}
