/*
 * Static helpers drive the PIN pad through clsRequestTreatment. Init and UpdateVersion each build
 * a fresh handler, set its driver type from the PINPAD_TYPE setting, and pass it the
 * working-directory and port settings. PinPadStart instead works on objects the caller already
 * owns.
 */
namespace EMVClient;

using EmvInterface;
using EmvPinpad;

/// <summary>
/// 密码器操作类。
/// 说明：所有有关密码器操作均在此实现。
/// </summary>
internal static class PinPad
{
    /// <summary>
    /// 密码器初始化。
    /// </summary>
    internal static bool Init()
    {
        //IC 处理对象
        var deal = new clsRequestTreatment {
            //读出密码器类型
            pinpadDriverType = Config.GetPinPadType(Config.GetAppSetting("PINPAD_TYPE"))
        };

        return deal.PinPadDeviceInitialize(Config.GetAppSetting("WORKING_DIRECTORY"), Config.GetAppSetting("PINPAD_COMM_PORT"));
    }

    /// <summary>
    /// 密码器固件升级。
    /// </summary>
    internal static bool UpdateVersion()
    {
        var deal = new clsRequestTreatment
        {
            pinpadDriverType = Config.GetPinPadType(Config.GetAppSetting("PINPAD_TYPE"))
        };

        // Reads the same three settings as Init, so the firmware download goes to the same device
        // type and port that initialization used.
        return deal.PinPadDownload(Config.GetAppSetting("WORKING_DIRECTORY"), Config.GetAppSetting("PINPAD_COMM_PORT"));
    }

    /// <summary>
    /// 开启密码器。
    /// </summary>
    internal static bool PinPadStart(ref clsRequestTreatment deal, ref clsGlobal globalObj, ref clsInput inputObj, ref clsPinPad pinpadObj)
    {
        deal.PinPadStart(ref inputObj, ref pinpadObj);

        // The flag is read after the start call. When it is set, ForceStop runs on the caller's
        // objects and false reports that the pad did not start.
        if (pinpadObj.bStopExamine)
        {
            deal.ForceStop(inputObj, pinpadObj, ref globalObj, true);
            return false;
        }

        return true;
    }
}
