/*
 * Bundles a sender, a target, an optional object array and an optional callback that takes one
 * object into a single argument object with public fields.
 */
using System;

namespace ZXPToolBox.Helpers {
    public class MediatorArgs {
        /// <summary>
        /// Data and ResultAction stay null with this constructor.
        /// </summary>
        public MediatorArgs(object sender, object target) {
            Sender = sender;
            Target = target;
        }

        /// <summary>
        /// ResultAction stays null with this constructor.
        /// </summary>
        public MediatorArgs(object sender, object target, object[] data) {
            Sender = sender;
            Target = target;
            Data = data;
        }

        public MediatorArgs(object sender, object target, object[] data, Action<object> Action) {
            Sender = sender;
            Target = target;
            Data = data;
            ResultAction = Action;
        }

        public object Sender;
        public object Target;
        public object[] Data;
        public Action<object> ResultAction;
    }
}
