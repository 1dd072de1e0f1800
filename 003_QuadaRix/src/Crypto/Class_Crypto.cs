using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;

namespace QuadaRix.Crypto {
    /// <summary>Cipher algorithm for symmetric encryption.</summary>
    public enum SymmetricCipherAlgorithm {
        /// <summary>Advanced Encryption Standard algorithm.</summary>
        Aes,
        /// <summary>Tripple Data Encryption Standard algorithm.</summary>
        TripleDes,
        /// <summary>Rivest Cipher 2 algorithm.</summary>
        Rc2
    }

    /// <summary>Cipher mode in combination with underlying block cipher for symmetric encryption.</summary>
    public enum SymmetricCipherMode {
        /// <summary>Cipher block chaining mode.</summary>
        Cbc = CipherMode.CBC,
        /// <summary>Electronic codebook mode.</summary>
        Ecb = CipherMode.ECB,
        /// <summary>Cipher feedback mode.</summary>
        Cfb = CipherMode.CFB
    }

    /// <summary>Defines the padding of data blocks for symmetric encryption.</summary>
    public enum SymmetricCipherPadding {
        /// <summary>Public-key cryptography standard #7 padding.</summary>
        Pkcs7 = PaddingMode.PKCS7,
        /// <summary>No padding.</summary>
        None = PaddingMode.None
    }
}
