// Stand-in for the maker's PWID library: the enumerations of the PWID interfaces (members the front end names).
using System.ComponentModel;

namespace PWID.Enumerations
{
    /// <summary>Kind of object behind a descriptor.</summary>
    public enum QuaneVelEnumObjectTyp
    {
        undefined,
        project,
        F,
        UserInterface,
        WINDOW,
        PwDeviceinfo
    }

    /// <summary>User interface a descriptor is asked to show.</summary>
    public enum QuaneVelEnumUserinterfaceType
    {
        Unknown,
        Default,
        Edit,
        Aggregated,
        About,
        Options,
        Properties,
        DeviceDescription,
        UserAdministration,
        FDT_VALUE,
        PROJECTNAVIGATOR,
        print_control,
        progress
    }

    /// <summary>How a user interface window is displayed.</summary>
    public enum QuaneVelEnumWindowDisplayTyp
    {
        Unknown,
        no_display,
        Normal,
        Modal,
        ModalMaximized,
        MasterProject,
        EmbeddedFullscreen,
        EmbeddedFullscreenHideOtherPanels
    }

    /// <summary>Kind of a window.</summary>
    public enum QuaneVelEnumWindowTyp
    {
        unknown,
        progress,
        MemoryDevice
    }

    /// <summary>Main window state; same numbers as System.Windows.WindowState (the frame casts between them).</summary>
    public enum QuaneVelEnumWindowState
    {
        Normal = 0,
        Minimized = 1,
        Maximized = 2
    }

    /// <summary>Answer of a message question; ID_NO and MB_No are the same answer under two names.</summary>
    public enum QuaneVelEnumMessageReturn
    {
        MB_Cancel = 2,
        MB_Yes = 6,
        MB_No = 7,
        ID_NO = MB_No
    }

    /// <summary>Menu a menu list is asked for.</summary>
    public enum QuaneVelEnumMenuTyp
    {
        EditDevice,
        EditDeviceAddin,
        EditAdditionalFunction,
        Print,
        Project,
        Epa,
        CatalogueAdmin,
        PACT_Menu_Other,
        appsmenuprojectopen,
        appsmenusettings,
        diagnosis,
        mainmenuaddins
    }

    /// <summary>Online state of a project node.</summary>
    public enum QuaneVelEnumNodeOnlineState
    {
        Offline,
        OnlineConnect,
        OnlineDisconnect
    }

    /// <summary>Kind of a project node.</summary>
    public enum QuaneVelEnumProjectNodeTyp
    {
        Node,
        Module
    }

    /// <summary>Use case a catalogue entry (device driver) may support.</summary>
    public enum QuaneVelEnumDeviceUseCase
    {
        Delete,
        ExchangeNode,
        OpenOnline,
        LoadtoProject,
        WriteToDevice
    }

    /// <summary>User roles and rights asked for through UserRoleFlag.</summary>
    public enum QuaneVelEnumUserRole
    {
        operator_,
        planner,
        administrator,
        User_Designer,
        UserRoleNormal,
        UserRoleMaintain,
        UserRoleService,
        EdDMSEdit
    }

    /// <summary>Sort order of the project view.</summary>
    public enum QuaneVelEnumProjectViewSort
    {
        [Description("Tag name")]
        ProjectViewSort_Tagname,
        [Description("Address")]
        ProjectViewSort_Address,
        [Description("Channel")]
        ProjectViewSort_Channel,
        [Description("Device name")]
        ProjectViewSort_DeviceName
    }

    /// <summary>Flags for saving a project.</summary>
    public enum QuaneVelEnumSaveMode
    {
        ProjectEmpty,
        disableregistry
    }
}
