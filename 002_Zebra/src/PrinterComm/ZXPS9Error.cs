/*
 * Declares an empty internal class in the PrinterComm namespace, with no members or behavior.
 */
namespace PrinterComm
{
    internal class ZXPS9Error
    {
    }
}
