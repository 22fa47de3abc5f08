// Stand-in for enums of the CAD host's DotNetRoots assembly, which is not part of this library.
namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
    public enum AnnotationVisibilityStatus
    {
        DisplayAsStrategy = 0
    }

    public enum ViewUsageOption
    {
        ForSingleParts = 0
    }
}
