// Stands in for the vendor's silent licence installer, which checks a product key and installs
// the licence of a product (DM_PRO, DM_MSP, DM_ADV, RC_PRO, DD_PRO, TC_PRO). It is not rebuilt:
// it installs nothing and refuses every key.
public class WA_SilentLicenseInstaller
{
    public bool Production_InstallKey(string key, string productCode)
    {
        return false;
    }
}
