// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the simulated printer's state, read once from printer.xml beside this assembly.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ZMOTIFPRINTERLib
{
    internal static class PrinterState
    {
        internal static readonly XElement Root = XElement.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(PrinterState).Assembly.CodeBase).LocalPath), "printer.xml"));
        internal static readonly XElement FactoryLamination = new XElement(E("configuration/lamination"));
        internal static XElement LaminatorEeprom = new XElement(FactoryLamination);
        internal static readonly XElement Factory = new XElement(Root);

        // The native stand-ins (stubs/native ZXPS9DrvUtils, ZXPS9Secure) keep the printer's state here: they get and set the text at a path; setting null restores the element.
        private delegate IntPtr Getter([MarshalAs(UnmanagedType.LPStr)] string path);
        private delegate void Setter([MarshalAs(UnmanagedType.LPStr)] string path, [MarshalAs(UnmanagedType.LPWStr)] string value);
        private static IntPtr text;
        private static readonly Getter Get = path => { lock (Root) { Marshal.FreeHGlobal(text); return text = Marshal.StringToHGlobalUni(S(path)); } };
        private static readonly Setter Put = (path, value) => { if (value == null) Restore(path); else Set(path, value); };

        [DllImport("ZXPS9DrvUtils.dll", EntryPoint = "SetPrinterState")]
        private static extern void DrvUtilsState(Getter get, Setter set);

        [DllImport("ZXPS9Secure.dll", EntryPoint = "SetPrinterState")]
        private static extern void SecureState(Getter get, Setter set);

        static PrinterState()
        {
            DrvUtilsState(Get, Put);
            SecureState(Get, Put);
        }

        internal static XElement E(string path)
        {
            lock (Root)
            {
                XElement e = Root.XPathSelectElement(path);
                if (e == null)
                    throw new COMException("Printer has no " + path);
                return e;
            }
        }

        internal static string S(string path) { lock (Root) return E(path).Value; }

        internal static int I(string path) { return int.Parse(S(path)); }

        internal static bool B(string path) { string v = S(path); return v == "yes" || v == "enabled"; }

        internal static void Set(string path, object value) { lock (Root) E(path).Value = value.ToString(); }

        internal static string Xml(string path) { lock (Root) return E(path).ToString(); }

        /// <summary>Child elements of path as "Key: value" strings.</summary>
        internal static object Pairs(string path)
        {
            lock (Root)
                return E(path).Elements().Select(x => x.Name.LocalName + ": " + x.Value).ToArray();
        }

        internal static bool IsName(string name)
        {
            return name == S("device_info/serial_number") || name == S("configuration/ethernet/ip_address") || name == S("configuration/wireless/ip_address");
        }

        /// <summary>Copies the leaf values of source into target; a card matches the card of its type, any other n-th element of a name the n-th of that name.</summary>
        internal static void Merge(XElement target, XElement source)
        {
            lock (Root)
            {
                foreach (XElement s in source.Elements())
                {
                    int n = s.ElementsBeforeSelf(s.Name).Count();
                    XElement t = s.Name == "card" ? target.XPathSelectElement("card[information/type=" + (int) s.Element("information").Element("type") + "]")
                        : target.Elements(s.Name).Skip(n).FirstOrDefault();
                    if (t == null)
                        target.Add(new XElement(s));
                    else if (s.HasElements)
                        Merge(t, s);
                    else if (!t.HasElements)
                        t.Value = s.Value;
                }
            }
        }

        /// <summary>A configuration change: merges source into the element at path and counts the change.</summary>
        internal static void Change(string path, XElement source)
        {
            Merge(E(path), source);
            Set("device_info/param_chg_counter", I("device_info/param_chg_counter") + 1);
        }

        /// <summary>Puts the element at path back as printer.xml has it and counts the change.</summary>
        internal static void Restore(string path)
        {
            lock (Root)
                E(path).ReplaceWith(new XElement(Factory.XPathSelectElement(path)));
            Set("device_info/param_chg_counter", I("device_info/param_chg_counter") + 1);
        }

        /// <summary>A temperature read: the sensor at path moves 10 degrees at most towards the temperature set at target.</summary>
        internal static void Follow(string path, string target)
        {
            Set(path, I(path) + Math.Max(-10, Math.Min(10, I(target) - I(path))));
        }

        /// <summary>Records a job the printer ran and returns its action id.</summary>
        internal static int AddJob(string printingStatus, string cardPosition, string magStatus, string contactStatus, string contactlessStatus)
        {
            lock (Root)
            {
                int id = I("status/next_action_id");
                Set("status/next_action_id", id + 1);
                Set("status/jobs_complete", I("status/jobs_complete") + 1);
                Set("status/jobs_total", I("status/jobs_total") + 1);
                E("jobs").Add(new XElement("job", new XAttribute("id", id), new XAttribute("uuid", Guid.NewGuid().ToString()),
                    new XElement("printing_status", printingStatus), new XElement("card_position", cardPosition),
                    new XElement("error_code", 0), new XElement("copies_completed", 1), new XElement("copies_requested", 1),
                    new XElement("mag_status", magStatus), new XElement("contact_status", contactStatus), new XElement("contactless_status", contactlessStatus)));
                return id;
            }
        }
    }
}
