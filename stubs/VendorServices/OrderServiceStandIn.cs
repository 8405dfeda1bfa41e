// Stands in for the vendor's order service (svc.aspx), which checks a customer's order and takes
// demo requests: an HTTP server on 127.0.0.1 that answers every request with an error, so that
// no order is confirmed and no request accepted.
namespace VendorServices
{
    public sealed class OrderServiceStandIn : LoopbackHttpStandIn
    {
        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/svc.aspx"; }
        }

        protected override string Respond()
        {
            return "ERROR";
        }
    }
}
