using System.Security.Cryptography;

namespace UpdateSupport
{
    /// <summary>
    /// 暗号化できるクラスを表す
    /// </summary>
    public interface CryptoActorInterface
    {
        /// <summary>
        /// 共通鍵
        /// </summary>
        SymmetricAlgorithm SessionKey
        {
            // Returns the shared symmetric key used for encryption; implementers decide whether it
            // is created lazily.
            get;
        }
    }
}
