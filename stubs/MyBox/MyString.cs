// Stand-in for MyBox (Unity editor/runtime helpers): the string extensions that the game calls.
namespace MyBox
{
    public static class MyString
    {
        public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);
    }
}
