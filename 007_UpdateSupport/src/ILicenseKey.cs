namespace UpdateSupport
{
    /// <summary>
    /// ライセンスであることを表すインターフェース
    /// </summary>
    public interface ILicenseKey
    {
        /// <summary>
        /// 署名されているかどうか
        /// </summary>
        bool IsSigned
        {
            get;
        }

        /// <summary>
        /// 署名者
        /// </summary>
        string Signer
        {
            get;
        }

        /// <summary>
        /// Checks the signature using the given RSA helper; meaningful only when IsSigned is true.
        /// </summary>
        bool ValidateSign(RSAHelper rsa);
    }
}
