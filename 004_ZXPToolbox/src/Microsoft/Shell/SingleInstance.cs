using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    /// <summary>
    /// Lets one instance of the application run. The first instance owns a mutex of the given name
    /// and listens on a named pipe; a later instance writes its command line to that pipe, one
    /// argument a line, and ends. The first instance hands it to SignalExternalCommandLineArgs.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex singleInstanceMutex;
        private static string pipeName;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            bool firstInstance;
            singleInstanceMutex = new Mutex(true, uniqueName, out firstInstance);
            pipeName = uniqueName.Replace('\\', '_');
            if (firstInstance)
            {
                Thread listener = new Thread(ListenForArguments);
                listener.IsBackground = true;
                listener.Start();
            }
            else
            {
                SignalFirstInstance(Environment.GetCommandLineArgs());
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
            return firstInstance;
        }

        public static void Cleanup()
        {
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        private static void ListenForArguments()
        {
            while (true)
            {
                List<string> args = new List<string>();
                try
                {
                    using (NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.In))
                    {
                        server.WaitForConnection();
                        using (StreamReader reader = new StreamReader(server))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                                args.Add(line);
                        }
                    }
                }
                catch (IOException)
                {
                    continue;
                }
                Application app = Application.Current;
                if (app != null)
                    app.Dispatcher.BeginInvoke(new Action(() => ((TApplication)app).SignalExternalCommandLineArgs(args)));
            }
        }

        private static void SignalFirstInstance(IList<string> args)
        {
            try
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    client.Connect(5000);
                    using (StreamWriter writer = new StreamWriter(client))
                    {
                        foreach (string arg in args)
                            writer.WriteLine(arg);
                    }
                }
            }
            catch (Exception)
            {
                // The first instance is gone or busy: the arguments are dropped, as a later
                // instance ends either way.
            }
        }
    }
}
