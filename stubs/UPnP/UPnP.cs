// Stands in for the UPnP control point library (OpenSource.UPnP). It searches the network for no
// devices (no multicast): the control point takes the addresses of the device descriptions it is
// given (the program's setting UpnpDevices), reads them over HTTP, and calls the actions of their
// services by SOAP over HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace OpenSource.UPnP
{
    public sealed class UPnPSmartControlPoint
    {
        public delegate void DeviceHandler(UPnPSmartControlPoint sender, UPnPDevice device);

        /// <summary>
        /// Reads each description on a thread of its own and reports each device that answers; an
        /// entry that cannot be read as a device description (a dead address, a web page) finds none.
        /// </summary>
        public UPnPSmartControlPoint(DeviceHandler onAddedDevice, IEnumerable<string> descriptionUrls)
        {
            foreach (string url in descriptionUrls)
                new Thread(() =>
                {
                    UPnPDevice device;
                    try { device = UPnPDevice.Read(new Uri(url)); }
                    catch (Exception) { return; }
                    onAddedDevice(this, device);
                }) { IsBackground = true }.Start();
        }
    }

    public sealed class UPnPDevice
    {
        private static readonly XNamespace Device = "urn:schemas-upnp-org:device-1-0";

        public string FriendlyName { get; private set; }
        public string ModelName { get; private set; }
        public Uri BaseURL { get; private set; }
        public UPnPService[] Services { get; private set; }

        internal static UPnPDevice Read(Uri description)
        {
            XElement root;
            using (var client = new WebClient())
                root = XElement.Parse(client.DownloadString(description));
            XElement device = root.Element(Device + "device");
            return new UPnPDevice
            {
                FriendlyName = (string)device.Element(Device + "friendlyName"),
                ModelName = (string)device.Element(Device + "modelName"),
                BaseURL = description,
                Services = device.Descendants(Device + "service").Select(s => new UPnPService(
                    (string)s.Element(Device + "serviceType"), new Uri(description, (string)s.Element(Device + "controlURL")))).ToArray()
            };
        }

        /// <summary>
        /// The device's services of the type (URN).
        /// </summary>
        public UPnPService[] GetServices(string urn)
        {
            return Services.Where(s => s.ServiceURN == urn).ToArray();
        }
    }

    public sealed class UPnPService
    {
        private readonly Uri control;

        internal UPnPService(string urn, Uri control)
        {
            ServiceURN = urn;
            this.control = control;
        }

        public string ServiceURN { get; private set; }

        /// <summary>
        /// Calls the action with the arguments' values; the arguments that its answer names take
        /// the values it gives (the out arguments).
        /// </summary>
        public void InvokeSync(string action, UPnPArgument[] arguments)
        {
            var body = new StringBuilder("<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\""
                + " s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><s:Body><u:" + action + " xmlns:u=\"" + ServiceURN + "\">");
            foreach (UPnPArgument argument in arguments)
                body.Append("<" + argument.Name + ">" + SecurityElement.Escape(Convert.ToString(argument.DataValue)) + "</" + argument.Name + ">");
            body.Append("</u:" + action + "></s:Body></s:Envelope>");
            string answer;
            using (var client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml; charset=\"utf-8\"";
                client.Headers["SOAPACTION"] = "\"" + ServiceURN + "#" + action + "\"";
                client.Encoding = Encoding.UTF8;
                answer = client.UploadString(control, body.ToString());
            }
            XElement response = XElement.Parse(answer).Descendants().First(e => e.Name.LocalName == action + "Response");
            foreach (XElement value in response.Elements())
                foreach (UPnPArgument argument in arguments.Where(a => a.Name == value.Name.LocalName))
                    argument.DataValue = value.Value;
        }
    }

    public sealed class UPnPArgument
    {
        public UPnPArgument(string name, object value)
        {
            Name = name;
            DataValue = value;
        }

        public string Name { get; private set; }
        public object DataValue { get; set; }
    }
}
