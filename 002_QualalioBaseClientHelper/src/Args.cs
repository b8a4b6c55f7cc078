using System.Linq;

namespace Qualalio.BaseClient.Helper
{
    class Args
    {
        public static string ToString(string[] args)
        {
            if (args == null || args.Length == 0)
                return "";

            string[] argsCopy = (string[]) args.Clone();

            if (argsCopy[0] == "RegisterDevice" && argsCopy.Length > 2)
            {
                argsCopy[argsCopy.Length - 1] = "[filtered]";
            }
            return string.Join(", ", argsCopy);
        }
    }
}
