/*
 * Small helper types. ModInData and ModOutData pair a task name or result code with loose object
 * arrays, and MediatorArgs bundles a sender, a target, optional data and an optional callback.
 * Images holds an image's URI, file name and card side, and PageCommand adapts a delegate to WPF's
 * ICommand.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace ZXPToolbox.Helper
{
    public class ModInData
    {
        public string Task;
        public Object[] InData;
        public ModInData() { }
    }

    public class ModOutData
    {
        public Int32 Result;
        public Object[] OutData;
        public ModOutData() { }
    }

    public class MediatorArgs
    {
        public object Sender;
        public object Target;
        public object[] Data;

        public System.Action<object> ResultAction;

        /// <summary>
        /// Each constructor sets only the fields it is given; Data and ResultAction stay null when
        /// they are not passed.
        /// </summary>
        public MediatorArgs(object sender,object target)
        {
            this.Sender = sender;
            this.Target = target;
        }
        public MediatorArgs(object sender, object target,object[] data)
        {
            this.Sender = sender;
            this.Target = target;
            this.Data = data;
        }
        public MediatorArgs(object sender, object target, object[] data, System.Action<object> Action)
        {
            this.Sender = sender;
            this.Target = target;
            this.Data = data;            
            this.ResultAction = Action;
        }
    }

    public class Images
        {
            private string _imageURI;
            private String _fileName;
            private String Side;

            public String ImageURI
            {
                // Each setter stores a new value only when it differs; no change notification is
                // raised, so this behaves like a plain assignment.
                set
                {
                    if (value != _imageURI)
                    {
                        _imageURI = value;
                    }
                }

                get { return _imageURI; }
            }

            public String FileName
            {
                set
                {
                    if (value != _fileName)
                    {
                        _fileName = value;
                    }
                }

                get { return _fileName; }
            }

            public String CardSide
            {
                set
                {
                    if (value != Side)
                    {
                        Side = value;
                    }
                }

                get { return Side; }
            }


        }

    public class PageCommand : ICommand
        {
            private Action<Object> Executecmd;

            public PageCommand(Action<Object> Execute)
            {
                Executecmd = Execute;
            }

            #region ICommand Members

            /// <summary>
            /// Always returns true, so this command never disables a bound control.
            /// </summary>
            public Boolean CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// Subscriptions are forwarded to CommandManager.RequerySuggested, so WPF re-queries
            /// CanExecute on its own input events without this class raising anything.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            /// <summary>
            /// Passes the command parameter straight to the delegate given to the constructor.
            /// </summary>
            public void Execute(object parameter)
            {
                Executecmd.Invoke(parameter);
            }
            #endregion
        }
}
