// Stand-in for the MyBox extension methods (MyBox library) that the game calls: MyString and
// MyCollections.
namespace MyBox
{
    public static class MyString
    {
        public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);

        /// <summary>Rich text bold.</summary>
        public static string Bold(this string message) => "<b>" + message + "</b>";
    }

    public static class MyCollections
    {
        public static bool IsNullOrEmpty<T>(this T[] collection) => collection == null || collection.Length == 0;
    }
}
