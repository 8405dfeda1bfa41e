// Stands in for the vendor's update web service: an HTTP server on 127.0.0.1 that answers every
// request with an empty body, which means that there is no update (Answer can say otherwise).
namespace VendorServices
{
    public sealed class UpdateServiceStandIn : LoopbackHttpStandIn
    {
        public string Answer = "";

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/update"; }
        }

        protected override string Respond()
        {
            return Answer;
        }
    }
}
