// Stands in for UnityEngine.Assertions (Unity's assertion helpers); src/ only names the namespace.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
