// Stand-in for the C++ standard library's std::wstring that the bridge links against: a
// zero-terminated UTF-16 text, read by Module1.ToManagedString.
namespace std
{
    internal unsafe struct wstring
    {
        public char* text;
    }
}
