namespace TORBENIX.Gui
{
    /// <summary>
    /// The product as licensed: in demo mode while no full licence is installed.
    /// </summary>
    public static class ProductInfo
    {
        public static bool IsDemo
        {
            get { return _0BaseGuis.ProductManager.Instance.License.IsDemoMode; }
        }
    }
}
