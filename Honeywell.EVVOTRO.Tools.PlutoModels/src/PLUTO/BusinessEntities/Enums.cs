namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// To maintain the user roles.
    /// </summary>
    public enum UserRoles
    {
        /// <summary>
        /// The admin role.
        /// </summary>
        Admin,
        /// <summary>
        /// The editor role. The highest priviledge to the site details and can assing the admin role.
        /// </summary>
        Editor,
        /// <summary>
        /// The viewer- Can only view the assigned site alone.
        /// </summary>
        Viewer
    }

    /// <summary>
    /// Site status during migration
    /// </summary>
    public enum SiteStates
    {
        /// <summary>
        /// Site is under constuction
        /// </summary>
        UnderConstruction,
        /// <summary>
        /// The site in operation
        /// </summary>
        InOperation,
        /// <summary>
        /// Site archieved
        /// </summary>
        Archieved
    }

    /// <summary>
    /// Each name lists the unit widths of a panel row, for example Layout6_2_2 is a width of 6
    /// followed by two of 2.
    /// </summary>
    public enum PanelLayoutType
    {
        /// <summary>
        /// The layout 6
        /// </summary>
        Layout6,
        /// <summary>
        /// The layout6_2
        /// </summary>
        Layout6_2,
        /// <summary>
        /// The layout6_ (2n)
        /// </summary>
        Layout6_2_2,
        /// <summary>
        /// The layout6_ (2n)
        /// </summary>
        Layout6_2_2_2,
        /// <summary>
        /// The layout6_ (2n)
        /// </summary>
        Layout6_2_2_2_2
    }

    /// <summary>
    /// The members take the default values 0 and 1, so Unknown is the value an unset field holds.
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// The notifier p1
        /// </summary>
        NotifierP1
    }

    /// <summary>
    /// Module types in FTD
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// Values are fixed explicitly, so a stored number keeps meaning the same module after
        /// members are added or reordered; new members need a new number and existing ones must not
        /// change.
        /// </summary>
        Unknown=0,
        /// <summary>
        /// The main cpu
        /// </summary>
        MainCpu=1,
        /// <summary>
        /// The redundant main cpu
        /// </summary>
        RedundantMainCpu=2,
        /// <summary>
        /// The system sensor loop
        /// </summary>
        SystemSensorLoop=3,
        /// <summary>
        /// The fusion loop
        /// </summary>
        FusionLoop=4,
        /// <summary>
        /// Esserbus Loop
        /// </summary>
        EsserbusLoop=5,
        /// <summary>
        /// Vigilon Loop
        /// </summary>
        VigilonLoop=6,
        /// <summary>
        /// Id Net Gateway
        /// </summary>
        IdNetGateway=7,
        /// <summary>
        /// The fusion iconic network
        /// </summary>
        FusionIconicNetwork=8,
        /// <summary>
        /// The essernet gateway
        /// </summary>
        EssernetGateway=9,
        /// <summary>
        /// The vigilon gateway
        /// </summary>
        VigilonNetworkGateway=10,
        /// <summary>
        /// The delta network gateway
        /// </summary>

        DeltaNetworkGateway=11,
        /// <summary>
        /// The charger
        /// </summary>
        Charger=12,
        /// <summary>
        /// Members from here on have no descriptions, but their numbers are just as fixed as those
        /// above.
        /// </summary>
        FatFbf=13,
        FareFre=14,
        SerialCommunication=15,
        IO=16
    }
}
