using System;
using AlnoTix;

namespace Glasses
{
    static class Program
    {
        /// <summary>
        /// Starts the editor. Arguments are "name" or "name=value" (a leading "-" or "/" is
        /// dropped) and land in ToolFramework.Arguments, e.g. -buildLevels=Act1*;Act2 -commit="Levels".
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            foreach (string arg in args)
            {
                string item = arg.TrimStart('-', '/');
                int equals = item.IndexOf('=');
                if (equals < 0)
                    ToolFramework.Instance.Arguments[item] = "";
                else
                    ToolFramework.Instance.Arguments[item.Substring(0, equals)] = item.Substring(equals + 1);
            }

            using (GlassesApp app = new GlassesApp(args))
            {
                app.Start();
                app.Run();
            }
        }
    }
}
