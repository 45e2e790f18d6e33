namespace DorviRel.Model.QRCode
{
    /// <summary>
    /// 产品类型 (LoginQRCodePostModel.productType)
    /// </summary>
    public static class FXProductType
    {
        public const int DesktopEvaluation = 1;
    }

    /// <summary>
    /// 客户端类型 (LoginQRCodePostModel.clientType)
    /// </summary>
    public static class FXClientType
    {
        public const int Desktop = 1;
    }
}
