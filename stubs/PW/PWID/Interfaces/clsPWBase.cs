// Stand-in for the maker's PWID library: base of the program's own descriptors (windows, progress windows);
// id, version and maker information come from the instance and its assembly.
using System.Drawing;
using System.Reflection;
using PWID.Enumerations;
using PWID.Resource;
using PWUtil5;

namespace PWID.Interfaces
{
    public abstract class clsPWBase : IQuaneVelDescriptor, IQuaneVelInfomation
    {
        private string m_Id;

        /// <summary>A new GUID, made on first read, that stays with the instance.</summary>
        public virtual string Id
        {
            get
            {
                if (string.IsNullOrEmpty(m_Id))
                {
                    m_Id = clsGuid.GetGuid(false);
                }

                return m_Id;
            }
        }

        /// <summary>Version of the assembly the derived class lives in.</summary>
        public virtual string Version => GetType().Assembly.GetName().Version.ToString();

        public virtual QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.undefined;

        public virtual string Name => modResource.GetAttribute<AssemblyProductAttribute>(GetType().Assembly, a => a.Product);

        public virtual string Description => modResource.GetAttribute<AssemblyDescriptionAttribute>(GetType().Assembly, a => a.Description);

        public virtual string Company => modResource.GetAttribute<AssemblyCompanyAttribute>(GetType().Assembly, a => a.Company);

        /// <summary>Icon of the program that runs (the company's frame).</summary>
        public virtual Icon CompanyIcon => modResource.GetIcon(Assembly.GetEntryAssembly());

        public virtual Icon Icon => modResource.GetIcon(GetType().Assembly);
    }

    /// <summary>Plain instance of clsPWBase, for classes that hold one instead of deriving from it.</summary>
    public class clsPWBaseCls : clsPWBase
    {
    }
}
