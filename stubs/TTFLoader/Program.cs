// A plain stand-in for the separate TrueType font loader program that the settings tool starts
// ("TTFLoader.exe" in the tool's folder, ToolTTFView.StartTTFLoader). The real loader is another
// program and is not part of this code. This stand-in only reports that it was started and with
// which arguments: it prints one line and appends the same line to TTFLoader.log next to itself.
using System;
using System.IO;

namespace TTFLoader
{
    static class Program
    {
        static int Main(string[] args)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " TTFLoader stand-in started, arguments: " +
                          (args.Length == 0 ? "(none)" : string.Join(" ", args));
            Console.WriteLine(line);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TTFLoader.log"), line + Environment.NewLine);
            return 0;
        }
    }
}
