/*
 * A single shared WindowManager keeps the main window reference that other code sets and reads;
 * ExitCommand closes the window through it.
 */
using System.Windows;

namespace UIController.Base
{
    public class WindowManager
    {
        public static WindowManager Instance = new WindowManager();

        private WindowManager()
        {
        }

        public Window MainWindow { get; set; }
    }
}
