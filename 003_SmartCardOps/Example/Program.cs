using System;

namespace SmartCardOps.Example
{
    // Usage: SmartCardOps.Example.exe <reader name> <card type: SLE4442|SLE5542|SLE4428|SLE5528> [PIN in hex, default FFFFFF] [scm]
    // Runs the full contact test (PIN check, write, read back) of ZMotifOpsContactACR38, or of ZMotifOpsContactSCM with "scm".
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: SmartCardOps.Example.exe <reader name> <card type> [PIN in hex] [scm]");
                return 2;
            }
            string pin = args.Length > 2 ? args[2] : "FFFFFF";
            byte[] key = new byte[pin.Length / 2];
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = Convert.ToByte(pin.Substring(i * 2, 2), 16);
            }

            string errMsg;
            bool passed;
            if (args.Length > 3 && args[3].ToLower() == "scm")
            {
                using (ZMotifOpsContactSCM scm = new ZMotifOpsContactSCM(out errMsg))
                {
                    passed = scm.ContactTest(args[1], args[0], key, out errMsg) == 0;
                }
            }
            else
            {
                string atr;
                passed = new ZMotifOpsContactACR38().ContactTest(args[1], args[0], key, out atr, true, out errMsg);
                Console.WriteLine("Power-up answer: " + atr);
            }
            Console.WriteLine((passed ? "Contact test passed" : "Contact test failed") + (errMsg.Length > 0 ? ": " + errMsg : ""));
            return passed ? 0 : 1;
        }
    }
}
