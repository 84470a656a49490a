/*
 * Reports UTF-8 as its encoding, so XmlWriter declarations say utf-8.
 */
namespace Zebra.Printing.ZMJXML
{
    using System.IO;
    using System.Text;

    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        { get { return Encoding.UTF8; } }
    }
}
