/*
 * Starts the WPF window once per session, or runs one of four test modes picked by the first
 * argument, with the second argument naming a folder. Test runs use their own mutex name, so they
 * can run beside a normal instance. Each test starts on the window's first render, and the process
 * returns Studio's exit code once app.Run returns.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace Selrenex.OfficeStudio {
public static class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        // A test mode needs exactly two arguments; with any other count, such as three, the normal
        // window starts.
        bool selfTest = args.Length == 2 && args[0] == "--self-test",
             inventoryTest = args.Length == 2 && args[0] == "--inventory-test",
             startupTest = args.Length == 2 && args[0] == "--startup-test",
             notificationTest = args.Length == 2 && args[0] == "--notification-test";
        try
        {
            bool singleInstance;
            // The mutex is requested as owned, and singleInstance comes back false when another
            // process in this session already holds the name.
            using (Mutex guard = new Mutex(true, @"Local\SELRENEX.OfficeStudio" +
                ((selfTest || inventoryTest || startupTest || notificationTest) ? ".Test" : ""), out singleInstance))
            {
                if (!singleInstance)
                {
                    MessageBox.Show("Office Studio is already open.", "Office Studio");
                    return 1;
                }

                Application app = new Application();
                Studio studio = new Studio(selfTest || inventoryTest || startupTest || notificationTest,
                    startupTest);
                if (selfTest)
                    studio.Window.ContentRendered += (sender, eventArgs) => studio.SelfTest(args[1]);
                if (inventoryTest)
                    studio.Window.ContentRendered += async (sender, eventArgs) =>
                        await studio.InventoryTest(args[1]);
                if (startupTest)
                    studio.Window.ContentRendered += async (sender, eventArgs) =>
                        await studio.StartupTest(args[1]);
                if (notificationTest)
                    studio.Window.ContentRendered += async (sender, eventArgs) =>
                        await studio.NotificationTest(args[1]);
                app.Run(studio.Window);
                return studio.ExitCode;
            }
        }
        catch (Exception error)
        {
            // args[1] exists here because every test flag requires two arguments.
            if (selfTest || inventoryTest || startupTest || notificationTest)
                File.WriteAllText(Path.Combine(args[1], "fatal.txt"), error.ToString());
            else
                MessageBox.Show("Office Studio couldn't start.\n\n" + error.Message, "Office Studio",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            return 1;
        }
    }
}
}
