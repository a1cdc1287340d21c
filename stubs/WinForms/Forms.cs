// Stand-in for the WinForms calls the game makes (System.Windows.Forms), which .NET on Linux lacks.
using System;

namespace System.Windows.Forms
{
    public static class Application
    {
        public static void Exit()
        {
            Environment.Exit(0);
        }
    }

    public static class MessageBox
    {
        public static void Show(string text)
        {
            Console.Error.WriteLine(text);
        }
    }

    public class TreeView
    {
    }
}
