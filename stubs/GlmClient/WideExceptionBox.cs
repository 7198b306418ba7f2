// Stand-in for the C++ runtime's wide exception text that the bridge links against: a
// zero-terminated UTF-16 message, read by Module1.aip.
namespace std
{
    internal unsafe struct WideExceptionBox
    {
        public char* message;
    }
}
