using System.Windows;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZXPToolbox.Views;

namespace ZXPToolbox.ViewModel
{
	public partial class viewModel_CalibrateAndOptimize
	{

/// <summary>
/// Black-panel optimization modes in the order of OptimizationSettings.
/// </summary>
ZMOTIFPRINTERLib.KPanelOptimizationEnum[] _KModes = { ZMOTIFPRINTERLib.KPanelOptimizationEnum.Text, ZMOTIFPRINTERLib.KPanelOptimizationEnum.Barcode,
    ZMOTIFPRINTERLib.KPanelOptimizationEnum.Mixed, ZMOTIFPRINTERLib.KPanelOptimizationEnum.Photo };

/// <summary>
/// Puts the colour adjustments back to their neutral values on the page; Save sends them.
/// </summary>
private void RestoreDefaultColor_Click(object Parameter)
{
    _ColorAdjustments.Brightness = 0;
    _ColorAdjustments.Contrast = 0;
    _ColorAdjustments.Gamma = 0;
    _ColorAdjustments.Saturation = 0;
    _ColorAdjustments.Red = 0;
    _ColorAdjustments.Green = 0;
    _ColorAdjustments.Blue = 0;
    _ColorAdjustments.Preheat = 0;
    Filter = SharpnessLevelEnum.Normal;
}

/// <summary>
/// Once the printer has taken the black intensities, the other black-panel options of both sides
/// go into devmode and are saved like the colour adjustments.
/// </summary>
private void BlackSave_Completed(ref CommRequest Request)
{
    CommError Error = (CommError)Request.responseData;
    if (Error.description.Length == 0)
    {
        viewModel_Page.devmode.frontMono.kMode = _KModes[_BlackOptimization.FOptimization];
        viewModel_Page.devmode.frontMono.monoOption = GetMonoCoversionTypeFromConversions(_BlackOptimization.FConversion);
        viewModel_Page.devmode.frontMono.threshold = (byte)_BlackOptimization.FThreshold;
        viewModel_Page.devmode.frontMono.brightness = (sbyte)_BlackOptimization.FBrightness;
        viewModel_Page.devmode.frontMono.contrast = (sbyte)_BlackOptimization.FContrast;
        viewModel_Page.devmode.frontMono.kPreHeat = (sbyte)_BlackOptimization.FPreheat;
        viewModel_Page.devmode.backMono.kMode = _KModes[_BlackOptimization.BOptimization];
        viewModel_Page.devmode.backMono.monoOption = GetMonoCoversionTypeFromConversions(_BlackOptimization.BConversion);
        viewModel_Page.devmode.backMono.threshold = (byte)_BlackOptimization.BThreshold;
        viewModel_Page.devmode.backMono.brightness = (sbyte)_BlackOptimization.BBrightness;
        viewModel_Page.devmode.backMono.contrast = (sbyte)_BlackOptimization.BContrast;
        viewModel_Page.devmode.backMono.kPreHeat = (sbyte)_BlackOptimization.BPreheat;

        SaveDevmode("Black optimization settings");
    }
    else
        MessageBox.Show(Error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
}

/// <summary>
/// Reads the LUT installed in the printer and writes it to the LUT folder under its own name.
/// </summary>
public void SavedInstalledLUTToHost_Click(object Parameter)
{
    CommError Error = new CommError();
    string strXML = "";
    if ((Application.Current as App).Communication.GetLUTData(ZMOTIFPRINTERLib.CalibrationTableEnum.LUT1Installed, ref strXML, ref Error) &&
        SaveLutToFile(LUTPath, strXML, ref Error))
        MessageBox.Show("LUT values have been saved to " + LUTPath + " successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
    else
        MessageBox.Show("Failed to save LUT values.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
}

	}
}
