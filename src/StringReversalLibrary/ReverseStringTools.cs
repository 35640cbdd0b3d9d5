using System.Linq;

using StringReversalLibrary.Contract;

namespace StringReversalLibrary
{
    /// <summary>
    /// Returns the input's characters in reverse order.
    /// </summary>
    public class ReverseStringTools : IReverseString
    {
        public string ReverseString(string input)
        {
            return new string(input.Reverse().ToArray());
        }
    }
}
