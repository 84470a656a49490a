/*
 * Runs one queued printer request by type through the matching printerCommunicator call or calls,
 * collecting the outcome in a single CommError that starts as COMM_OK with an empty description.
 * Read requests either build a new result object or fill the page object that arrived in
 * requestData. Write requests cast requestData to the type they send. Setting the driver queue
 * name changes a field on the shared communicator, and nothing here resets it, so it stays for the
 * requests that follow.
 */
using System.Collections.Generic;
using Zebra.Printing.ZMJXML;

namespace Zebra.Printing.Communication
{
    public partial class PrinterCommunicationWorker
    {
        /// <summary>
        /// Runs one request on the worker thread: the result goes back in requestData and the
        /// CommError in responseData, except the two card-settings conversions, whose result goes in
        /// responseData. Then the request's callback is called.
        /// </summary>
        private void HandleRequest(ref CommRequest request)
        {
            // The communicator calls take this error by ref. Each call can overwrite what an
            // earlier call in the same case left in it.
            CommError error = new CommError();
            error.errorCode = CommErrorCodes.COMM_OK;
            error.description = "";
            // The request names the printer's driver queue, which the native calls address.
            if (request.strPrintername != null)
                printerCommunicator.strPrinterDrivername = request.strPrintername;

            // An unknown type reaches the default branch, so every request still gets its
            // callback.
            switch (request.requestType)
            {
                // The five reads run in order against the one error, so its final state reflects
                // whatever the last call that touched it left. Each call fills its own section of
                // the new page.
                case CommRequestType.GetDashboardInformation:
                    DashboardPage dashboard = new DashboardPage();
                    printerCommunicator.GetDashboardPrinterInformation(ref dashboard.PrinterInformation, ref error);
                    printerCommunicator.GetDashboard_SensorInformation(ref dashboard.SensorInformation, ref error);
                    printerCommunicator.GetDashboard_MediaInformation(ref dashboard.MediaInformation, ref error);
                    printerCommunicator.GetDashboard_WirelessNetworkInformation(ref dashboard.NetworkInformation, ref error);
                    printerCommunicator.GetLaminatorInformation(ref dashboard.LaminatorInformation, ref error);
                    request.requestData = dashboard;
                    break;
                case CommRequestType.SetColorAdjustments:
                    printerCommunicator.SetColorAdjustments((CalOptimize_ColorAdjustments)request.requestData, ref error);
                    break;
                case CommRequestType.SetBlackIntensity:
                    printerCommunicator.SetBlackOptimizationIntensity((CalOptimize_BlackOptimization)request.requestData, ref error);
                    break;
                case CommRequestType.GetPrinterSettingInformation:
                    // The settings page fills its sections from the devmode itself; the card list comes from the printer's media
                    // and its custom cards, named "Custom 1"/"Custom 2" as the page recognises them.
                    PrinterSettingsPage settings = (PrinterSettingsPage)request.requestData;
                    // A null card list is skipped, so the page still gets the custom cards below.
                    List<CustomCardInfo> cards = printerCommunicator.GetCardDetails().cards;
                    if (cards != null)
                        foreach (CustomCardInfo card in cards)
                            settings.Card.Cards.Add(card);
                    ZMConfiguration config = new ZMConfiguration();
                    printerCommunicator.GetConfiguration(ref config, ref error);
                    // Both custom slots are checked, and an empty slot (null) adds nothing. For
                    // example, a slot with type 0 is renamed "Custom 1" and type 1 becomes "Custom
                    // 2".
                    foreach (CustomCardInfo custom in new CustomCardInfo[] { config.custom1, config.custom2 })
                        if (custom != null)
                        {
                            custom.partNumber = "Custom " + (custom.type + 1);
                            settings.Card.Cards.Add(custom);
                        }
                    break;
                case CommRequestType.SaveCardXML:
                    // The false argument and SC_card are passed as they stand; the configuration
                    // itself comes from the caller in requestData.
                    printerCommunicator.SetConfiguration((ZMConfiguration)request.requestData, false, ConfigXMLWriter.ConfigType.SC_card, ref error);
                    break;
                case CommRequestType.GetConfigurationXML:
                    string cardXML = "";
                    // cardXML starts empty, so a call that writes nothing still hands back ""
                    // rather than null.
                    printerCommunicator.PrinterConfiguration_GetConfigurationXML((ZMConfiguration)request.requestData, ConfigXMLWriter.ConfigType.SC_card, ref cardXML, ref error);
                    request.responseData = cardXML;
                    break;
                case CommRequestType.GetConfigurationStructure:
                    ZMConfiguration cardConfig = new ZMConfiguration();
                    // requestData carries the XML text here, the reverse of GetConfigurationXML.
                    printerCommunicator.PrinterConfiguration_GetConfigurationStructure((string)request.requestData, ref cardConfig, ref error);
                    request.responseData = cardConfig;
                    break;
                default:
                    // Only the description changes here; the type name in it tells the callback
                    // which request went unhandled.
                    error.description = "Request not supported: " + request.requestType;
                    break;
            }
            // These two types keep their result in responseData, so their error is not stored
            // anywhere the caller can see it.
            if (request.requestType != CommRequestType.GetConfigurationXML && request.requestType != CommRequestType.GetConfigurationStructure)
                request.responseData = error;
            // The callback gets the same request by ref, so it sees requestData and responseData
            // as set above.
            if (request.callBackFunction != null)
                request.callBackFunction(ref request);
        }
    }
}
