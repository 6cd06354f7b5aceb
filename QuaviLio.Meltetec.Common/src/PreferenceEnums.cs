/*
 * Display size breakpoints, implicitly numbered 0 to 3, and a two-valued account setting.
 */
namespace QuaviLio.Meltetec.Common
{
    public enum DisplayBreakpoint
    {
        Default = 0,
        Small,
        Medium,
        Large
    }

    public enum DisqusAccountSetting
    {
        Local = 0,
        External = 1
    }
}
