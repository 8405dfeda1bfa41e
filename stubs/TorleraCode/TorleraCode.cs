// Stands in for the vendor's library TorleraCode: the names of the registry values that the
// program stores its licences under, and the cipher of the texts it sends to the vendor
// (Elektrik.Principal with a key token of LscParam). The cipher is not rebuilt: Principal leaves
// the text as it is, and the token is empty.
namespace TorleraCode
{
    public static class Proxy
    {
        public const string valueNameUhdLicense = "UhdLicense";
        public const string valueNameRcLicense = "RcLicense";
        public const string valueNameDdLicense = "DdLicense";
        public const string valueNameTcLicense = "TcLicense";
    }

    public class Elektrik
    {
        public void Principal(ref string text, string token, int mode)
        {
        }
    }

    public class LscParam
    {
        public LscToken GetToken(int index)
        {
            return new LscToken();
        }
    }

    public class LscToken
    {
        public string T_TokenStr_S_String = "";
    }
}
