/*
 * Declares two ulong-backed enums: the side of a dismiss button and a profile scope.
 */
namespace HydraCrossPlatform.DependencyServices
{
    public enum XFLLInAppMessageDismissButtonLocation : ulong {
        Left = 0,
        Right = 1
    } ;
    public enum XFLLProfileScope : ulong {
        Application = 0,
        Organization = 1
    } ;
}
