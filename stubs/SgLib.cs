// Stand-in for the template library that CutScenes.cs names: the namespace alone, since nothing of it is called.
namespace SgLib
{
    internal static class Placeholder
    {
    }
}
