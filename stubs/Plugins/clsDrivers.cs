// Stand-in device drivers (the maker's plug-in device drivers are not to be had): a gateway that carries
// the QuaneVel bus and sensors on it. Each simulates its devices' memory through the core's driver base.
using System;
using System.Collections.Generic;
using System.Linq;
using PWApp;
using PWID.Classes;
using PWID.Enumerations;

namespace QuaneVelPlugins
{
    public class clsGatewayDriver : clsDeviceDriver
    {
        protected override IEnumerable<QuaneVelMenuItem> GetDriverMenu(QuaneVelEnumMenuTyp typ)
        {
            return clsPluginHelper.ResetMenu(typ, "Reset all gateways to factory values");
        }

        protected override bool StartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            return uitypinfo == clsPluginHelper.CRESET && ResetDevices() >= 0;
        }

        protected override Dictionary<string, string> GetFactoryValues(clsProjectNode node)
        {
            return new Dictionary<string, string> { ["BusAddress"] = node.Address, ["Baudrate"] = "187500" };
        }

        /// <summary>The gateway also reports how many of its stations are connected.</summary>
        protected override Dictionary<string, string> ReadDevice(clsProjectNode node, Dictionary<string, string> memory)
        {
            var values = base.ReadDevice(node, memory);
            values["ConnectedStations"] = node.Children.Count(c => c.OnlineState == QuaneVelEnumNodeOnlineState.OnlineConnect).ToString();
            return values;
        }
    }

    public class clsSensorDriver : clsDeviceDriver
    {
        protected override IEnumerable<QuaneVelMenuItem> GetDriverMenu(QuaneVelEnumMenuTyp typ)
        {
            return clsPluginHelper.ResetMenu(typ, "Reset all sensors to factory values");
        }

        protected override bool StartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            return uitypinfo == clsPluginHelper.CRESET && ResetDevices() >= 0;
        }

        protected override Dictionary<string, string> GetFactoryValues(clsProjectNode node)
        {
            return new Dictionary<string, string>
            {
                ["SerialNumber"] = (Math.Abs(node.Id.GetHashCode()) % 1000000).ToString("D6"),
                ["RangeLow"] = "0",
                ["RangeHigh"] = "100"
            };
        }

        /// <summary>The sensor's measurement: a slow wave across its range.</summary>
        protected override Dictionary<string, string> ReadDevice(clsProjectNode node, Dictionary<string, string> memory)
        {
            var values = base.ReadDevice(node, memory);
            double.TryParse(values["RangeLow"], out double low);
            double.TryParse(values["RangeHigh"], out double high);
            var wave = 0.5 + 0.5 * Math.Sin(DateTime.Now.TimeOfDay.TotalSeconds / 10);
            values["Measurement"] = (low + (high - low) * wave).ToString("F2");
            return values;
        }
    }
}
