using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Compares two wireless access points by the list view's sort columns,
    /// one column after the other, until they differ.
    /// </summary>
    internal class ItemClassSorter : ListViewCustomComparer
    {
        /// <summary>
        /// Sort columns are tried in the order GetSortColumnList returns them, and the first column
        /// where the two access points differ decides the result; a later column acts only as a
        /// tie-breaker.
        /// </summary>
        public override int Compare(object x, object y) {
            try {
                // Cast the objects to be compared to access point objects
                int returnVal = 0;
                // A direct cast, so an item that is not a WAccessPoint throws and lands in the
                // catch, which reports the pair as equal.
                Zebra.Printing.ZMJXML.WAccessPoint one_ap = (Zebra.Printing.ZMJXML.WAccessPoint)x;
                Zebra.Printing.ZMJXML.WAccessPoint two_ap = (Zebra.Printing.ZMJXML.WAccessPoint)y;

                string v1 = String.Empty, v2 = String.Empty;

                // With no sort columns the loop never runs and every pair compares equal.
                foreach (string column in GetSortColumnList()) {
                    switch (column) {
                        case "SSID":
                            v1 = one_ap.SSID;
                            v2 = two_ap.SSID;
                            break;

                        case "BSSID":
                            v1 = one_ap.BSSID;
                            v2 = two_ap.BSSID;
                            break;

                        case "Channel":
                            v1 = one_ap.nChannel.ToString();
                            v2 = two_ap.nChannel.ToString();
                            break;

                        case "Privacy":
                            v1 = one_ap.uEncryption;
                            v2 = two_ap.uEncryption;
                            break;

                        case "Signal":
                            v1 = one_ap.nSignalStrength.ToString();
                            v2 = two_ap.nSignalStrength.ToString();
                            break;

                        case "Security":
                            v1 = one_ap.uSecurity;
                            v2 = two_ap.uSecurity;
                            break;
                   }

                    // Channel and Signal are compared as numbers, because as strings "10" would
                    // sort before "9".
                    if (column.CompareTo("Channel") == 0 || column.CompareTo("Signal") == 0) {
                        // Interpret column data as integer values
                        int n1 = Int32.Parse(v1);
                        int n2 = Int32.Parse(v2);

                        // Compare the integers
                        if (n1 > n2) returnVal = 1;
                        else if (n1 < n2) returnVal = -1;
                        else returnVal = 0;

                        // Multiplying by -1 reverses the order, so a descending column gives 1
                        // where an ascending one gives -1.
                        if ((ListSortDirection)sortColumns[column] == ListSortDirection.Ascending)
                            returnVal *= 1;
                        else returnVal *= -1;
                    }
                    else {
                        // Ascending order
                        if ((ListSortDirection)sortColumns[column] == ListSortDirection.Ascending)
                            returnVal = String.Compare(v1, v2);

                        // Otherwise descending order
                        else returnVal = -1 * String.Compare(v1, v2);
                    }

                    // If the two-columns are not equal
                    if (returnVal != 0)
                        // then break for no more comparison
                        break; // without more column orders to compare
                }
                // Holds the result of the last column tried: nonzero from the first column that
                // differed, or 0 when every column matched.
                return returnVal; 
            } catch(Exception) {
                // Any failure (bad cast, missing sort direction, unparsable number) makes the two
                // items compare equal instead of stopping the sort.
                return 0;
            }
        }
    }
}
