/*
 * Inserts spaces into camel-case or Pascal-case text, so "myValue" becomes "my Value".
 */
using System.Text;

namespace BelraLor
{
    public static class StringExtension
    {
        public static string SeparateBySpaces(this string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return input;
            }
            StringBuilder sb = new StringBuilder(input.Length * 2);
            sb.Append(input[0]);
            for (int i = 1; i < input.Length; i++)
            {
                // A space goes before a capital that follows a non-space, non-capital character,
                // or before the last capital of a run when lowercase follows, so "HTTPServer"
                // becomes "HTTP Server".
                if (char.IsUpper(input[i]) && (input[i - 1] != ' ' && !char.IsUpper(input[i - 1]) || (char.IsUpper(input[i - 1]) && i < input.Length - 1 && !char.IsUpper(input[i + 1]))))
                {
                    sb.Append(' ');
                }
                sb.Append(input[i]);
            }
            return sb.ToString();
        }
    }
}
