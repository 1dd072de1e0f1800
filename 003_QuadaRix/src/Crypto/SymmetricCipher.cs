namespace QuadaRix.Crypto
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Klasse, die die Verschlüsselung und Entschlüsselung eines Strings kapselt.
    /// </summary>
    public class SymmetricCipher
    {
        /// <summary>
        /// Der eigentliche Symmetric-Algorithmus.
        /// </summary>
        private readonly SymmetricAlgorithm symmetricAlgorithm;

        /// <summary>
        /// Der Name des im Konstruktor angegebenen Algorithmus.
        /// </summary>
        private readonly string algorithmName;

        /// <summary>
        /// Die für Strings zu verwendende Encoding.
        /// </summary>
        private readonly Encoding stringEncoding = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Initialisiert eine neue Instanz mit dem angegebenen Algorithmus.
        /// </summary>
        /// <param name="algorithm">Der zu verwendende Algorithmus.</param>
        public SymmetricCipher(SymmetricCipherAlgorithm algorithm)
        {
            // Only AES, TripleDES and RC2 are accepted; any other enum value throws
            // NotSupportedException, so the algorithm field is never null after construction.
            switch (algorithm)
            {
                case SymmetricCipherAlgorithm.Aes:
                    this.symmetricAlgorithm = new AesCryptoServiceProvider();
                    this.algorithmName = "AES";
                    break;
                case SymmetricCipherAlgorithm.TripleDes:
                    this.symmetricAlgorithm = new TripleDESCryptoServiceProvider();
                    this.algorithmName = "TripleDES";
                    break;
                case SymmetricCipherAlgorithm.Rc2:
                    this.symmetricAlgorithm = new RC2CryptoServiceProvider();
                    this.algorithmName = "RC2";
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Das Betriebsmodus zur Ver- und Entschlüsselung.
        /// </summary>
        /// <value>
        /// Das gewünschte <see cref="SymmetricCipherMode"/>Enum-Objekt.
        /// </value>
        public SymmetricCipherMode CipherMode
        {
            get
            {
                // The enum is cast straight from System.Security.Cryptography.CipherMode, so
                // SymmetricCipherMode must keep the same numeric values for the cast to stay
                // meaningful.
                return (SymmetricCipherMode)this.symmetricAlgorithm.Mode;
            }

            set
            {
                // The cast back relies on the same numeric match; a value the framework does not
                // support for this algorithm is rejected by the underlying setter, not here.
                this.symmetricAlgorithm.Mode = (System.Security.Cryptography.CipherMode)value;
            }
        }

        /// <summary>
        /// Abruf und Auffüller für unerwünschte Bits im letzten Block.
        /// </summary>
        /// <value>
        /// Das gewünschte <see cref="SymmetricCipherPadding"/>Enum-Objekt.
        /// </value>
        public SymmetricCipherPadding PaddingMode
        {
            get
            {
                // Same rule as for the mode: SymmetricCipherPadding must mirror the numeric values
                // of System.Security.Cryptography.PaddingMode.
                return (SymmetricCipherPadding)this.symmetricAlgorithm.Padding;
            }

            set
            {
                this.symmetricAlgorithm.Padding = (System.Security.Cryptography.PaddingMode)value;
            }
        }

        /// <summary>
        /// Array mit allen zulässigen Block-Größen (in Bits).
        /// </summary>
        /// <value>Ein Array, das die zulässigen Blockgrößen (in bit) enthält.</value>
        public int[] LegalBlockSizes
        {
            get
            {
                // Expands each KeySizes range into single values, e.g. Min 64, Max 128, Skip 64
                // gives 64 and 128; a fixed size (Min equals Max) adds one value and avoids a loop
                // with SkipSize 0.
                System.Collections.Generic.List<int> intElements = new System.Collections.Generic.List<int>();
                foreach (KeySizes item in this.symmetricAlgorithm.LegalBlockSizes)
                {
                    if (item.MinSize == item.MaxSize)
                    {
                        intElements.Add(item.MinSize);
                    }
                    else
                    {
                        for (int i = item.MinSize; i <= item.MaxSize; i += item.SkipSize)
                        {
                            intElements.Add(i);
                        }
                    }
                }

                // Sorting keeps the list ascending even when the framework reports several ranges
                // in any order.
                intElements.Sort();
                return intElements.ToArray();
            }
        }

        /// <summary>
        /// Zeichenkette, die alle zulässigen Block-Größen (in Bits) enthält.
        /// </summary>
        /// <value>Die zulässigen Blockgrößen (in bit) als String.</value>
        public string LegalBlockSizesString
        {
            get
            {
                // Builds a comma-separated list such as "64, 128" used only inside exception
                // messages.
                int[] legalBlockSizes = this.LegalBlockSizes;
                System.Text.StringBuilder legalBlockSizesString = new System.Text.StringBuilder();
                for (int i = 0; i < legalBlockSizes.Length; i++)
                {
                    if (i > 0)
                    {
                        legalBlockSizesString.Append(", " + legalBlockSizes[i].ToString());
                    }
                    else
                    {
                        legalBlockSizesString.Append(legalBlockSizes[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }

                return legalBlockSizesString.ToString();
            }
        }

        /// <summary>
        /// Die Blockgröße (in Bits); muss in der Zeichenkette enthalten sein.
        /// </summary>
        /// <value>Die gewünschte Blockgröße (in Bits). Kann zwischen <c>0</c> und <c>int.MaxValue</c> liegen.
        /// </value>
        public int BlockSize
        {
            get
            {
                return this.symmetricAlgorithm.BlockSize;
            }

            set
            {
                // Sizes are checked against the expanded list so the exception can name the
                // allowed sizes instead of surfacing the framework's own error.
                int[] legalSizesArray = this.LegalBlockSizes;
                bool sizeIsLegal = false;
                foreach (int item in legalSizesArray)
                {
                    if (value == item)
                    {
                        sizeIsLegal = true;
                        break;
                    }
                }

                if (sizeIsLegal)
                {
                    this.symmetricAlgorithm.BlockSize = value;
                }
                else
                {
                    throw new CryptographicException("Die übergebene Blockgröße ist mit " + value.ToString() + " Bit für den " + this.algorithmName + "-Algorithmus ungültig. Erlaubt sind die folgenden Größen: " + this.LegalBlockSizesString + ".");
                }
            }
        }

        /// <summary>
        /// Array mit allen zulässigen Schlüssel-Größen (in Bits).
        /// </summary>
        /// <value>Ein Array, das die zulässigen Schlüssel-Größen (in Bits) enthält.</value>
        public int[] LegalKeySizes
        {
            get
            {
                System.Collections.Generic.List<int> intElements = new System.Collections.Generic.List<int>();
                // Same expansion as for block sizes: e.g. AES with Min 128, Max 256, Skip 64
                // yields 128, 192 and 256.
                foreach (KeySizes item in this.symmetricAlgorithm.LegalKeySizes)
                {
                    if (item.MinSize == item.MaxSize)
                    {
                        intElements.Add(item.MinSize);
                    }
                    else
                    {
                        for (int i = item.MinSize; i <= item.MaxSize; i += item.SkipSize)
                        {
                            intElements.Add(i);
                        }
                    }
                }

                intElements.Sort();
                return intElements.ToArray();
            }
        }

        /// <summary>
        /// Zeichenkette, die alle zulässigen Schlüssel-Größen (in Bits) enthält.
        /// </summary>
        /// <value>Die zulässigen Schlüssel-Größen (in Bits) als String.</value>
        public string LegalKeySizesString
        {
            get
            {
                int[] legalKeySizes = this.LegalKeySizes;
                System.Text.StringBuilder legalKeySizesString = new System.Text.StringBuilder();
                for (int i = 0; i < legalKeySizes.Length; i++)
                {
                    if (i > 0)
                    {
                        legalKeySizesString.Append(", " + legalKeySizes[i].ToString());
                    }
                    else
                    {
                        legalKeySizesString.Append(legalKeySizes[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }

                return legalKeySizesString.ToString();
            }
        }

        /// <summary>
        /// Der Schlüssel.
        /// </summary>
        /// <value>Der gewünschte Schlüssel (in Bits). Muss in der durch LegalKeySizes festgelegten
        /// Größe sein. Kann initial durch die Methode <c>GenerateKey()</c> erzeugt werden.</value>
        public byte[] Key
        {
            get
            {
                return this.symmetricAlgorithm.Key;
            }

            set
            {
                // The length is converted to bits before checking, e.g. a 16-byte key is tested as
                // 128 bits; a null value throws NullReferenceException here before any check.
                if (this.symmetricAlgorithm.ValidKeySize(value.Length * 8))
                {
                    this.symmetricAlgorithm.Key = value;
                }
                else
                {
                    throw new CryptographicException("Der übergebene Schlüssel ist mit " + (value.Length * 8).ToString() + " Bit für den " + this.algorithmName + "-Algorithmus ungültig. Erlaubt sind die folgenden Größen: " + this.LegalKeySizesString + ".");
                }
            }
        }

        /// <summary>
        /// Der Schlüssel (als String).
        /// </summary>
        /// <value>Der gewünschte Schlüssel. Darf nur Ein-Byte-Unicode-Zeichen enthalten.</value>
        public string KeyString
        {
            get
            {
                // ISO-8859-1 maps every byte 0 to 255 to exactly one character, so key bytes
                // survive the round trip to a string and back.
                return this.stringEncoding.GetString(this.Key);
            }

            set
            {
                // Characters above 255 have no single ISO-8859-1 byte and would be replaced during
                // encoding, silently changing the key, so they are rejected first.
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] > 255)
                    {
                        throw new CryptographicException("Der übergebene Schlüssel enthält mindestens ein Unicode-Zeichen, das größer ist als 0x00FF (255): " + value[i].ToString() + " (" + ((int)value[i]).ToString() + "). Unterstützt werden lediglich 8-Bit-Unicode-Zeichen.");
                    }
                }

                // Each character becomes one byte, so the string length times 8 must be a legal
                // key size, e.g. 16 characters for a 128-bit key.
                this.Key = this.stringEncoding.GetBytes(value);
            }
        }

        /// <summary>
        /// Der Initialisierungsvektor.
        /// </summary>
        /// <value>
        /// Der gewünschte Vektor. Muss die gleiche Länge wie die Blockgröße aufweisen. Kann initial durch
        /// die Methode <c>GenerateInitializationVector()</c> erzeugt werden.
        /// </value>
        public byte[] InitializationVector
        {
            get
            {
                return this.symmetricAlgorithm.IV;
            }

            set
            {
                // The IV must be exactly one block long, e.g. 16 bytes for a 128-bit block;
                // changing BlockSize afterwards invalidates a previously set IV length.
                if (value.Length * 8 == this.symmetricAlgorithm.BlockSize)
                {
                    this.symmetricAlgorithm.IV = value;
                }
                else
                {
                    throw new CryptographicException("Der übergebene Initialisierungsvektor ist mit " + (value.Length * 8).ToString() + " Bit für den " + this.algorithmName + "-Algorithmus ungültig. Die Länge des Initialisiersvektors muss durch die Blockgröße (aktuell " + this.symmetricAlgorithm.BlockSize.ToString() + ") ohne Rest teilbar sein.");
                }
            }
        }

        /// <summary>
        /// Der Initialisierungsvektor (als String).
        /// </summary>
        /// <value>
        /// Der gewünschte Vektor. Darf nur Ein-Byte-Unicode-Zeichen enthalten.
        /// </value>
        public string InitializationVectorString
        {
            get
            {
                return this.stringEncoding.GetString(this.InitializationVector);
            }

            set
            {
                // Same single-byte rule as for the key string, so each character maps to exactly
                // one IV byte.
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] > 255)
                    {
                        throw new CryptographicException("Der übergebene Initialisierungsvektor enthält mindestens ein Unicode-Zeichen, das größer ist als 0x00FF (255): " + value[i].ToString() + " (" + ((int)value[i]).ToString() + "). Unterstützt werden lediglich 8-Bit-Unicode-Zeichen.");
                    }
                }

                this.InitializationVector = this.stringEncoding.GetBytes(value);
            }
        }

        /// <summary>
        /// Erzeugt einen neuen zufälligen Schlüssel.
        /// </summary>
        /// <returns>Der erzeugte Schlüssel.</returns>
        public byte[] GenerateKey()
        {
            // Generates a key of the algorithm's current key size and replaces any key set before.
            this.symmetricAlgorithm.GenerateKey();
            return this.Key;
        }

        /// <summary>
        /// Erzeugt einen neuen zufälligen Schlüssel.
        /// </summary>
        /// <returns>Der erzeugte Schlüssel als ASCII.</returns>
        public string GenerateKeyString()
        {
            // The returned string holds arbitrary bytes, including control characters, so it has
            // to be stored without any text normalisation.
            this.symmetricAlgorithm.GenerateKey();
            return this.KeyString;
        }

        /// <summary>
        /// Erzeugt einen neuen zufälligen Initalisierungsvektor.
        /// </summary>
        /// <returns>Den erzeugten Vektor.</returns>
        public byte[] GenerateInitializationVector()
        {
            // Generates an IV matching the current block size; it must be kept together with the
            // ciphertext to decrypt it later.
            this.symmetricAlgorithm.GenerateIV();
            return this.InitializationVector;
        }

        /// <summary>
        /// Erzeugt einen neuen zufälligen Initalisierungsvektor.
        /// </summary>
        /// <returns>Den erzeugten Vektor als ASCII.</returns>
        public string GenerateInitializationVectorString()
        {
            this.symmetricAlgorithm.GenerateIV();
            return this.InitializationVectorString;
        }

        /// <summary>
        /// Verschlüsselt den Datenstrom. 
        /// </summary>
        /// <param name="sourceStream">Quell-Datenstrom.</param>
        /// <param name="destinationStream">Ziel-Datenstrom.</param>
        /// <remarks>
        /// Es muss entweder ein Schlüssel (<c>Key</c> bzw.
        /// <c>KeyString</c>) vorgegeben oder erzeugt werden.
        /// </remarks>
        public void Encrypt(Stream sourceStream, Stream destinationStream)
        {
            // The CryptoStream is not disposed, so the destination stream stays open for the
            // caller; the caller owns both streams.
            CryptoStream cs = new CryptoStream(destinationStream, this.symmetricAlgorithm.CreateEncryptor(), CryptoStreamMode.Write);

            int written;
            byte[] stuff = new byte[1024];

            // A read of 0 bytes marks the end of the source; writing those 0 bytes on the last
            // round is harmless.
            do
            {
                written = sourceStream.Read(stuff, 0, 1024);
                cs.Write(stuff, 0, written);
            }
            while (written > 0);

            // FlushFinalBlock writes the padded last block; without it the tail of the plaintext
            // would be missing from the output.
            cs.FlushFinalBlock();
        }

        /// <summary>
        /// Entschlüsselt den gegebenen Strom.
        /// </summary>
        /// <param name="sourceStream">Quell-Datenstrom.</param>
        /// <param name="destinationStream">Ziel-Datenstrom.</param>
        /// <remarks>
        /// Es muss entweder ein Schlüssel (<c>Key</c> bzw.
        /// <c>KeyString</c>) vorgegeben oder erzeugt werden.
        /// </remarks>
        public void Decrypt(Stream sourceStream, Stream destinationStream)
        {
            // Reads through the decryptor; a wrong key or IV usually surfaces as a
            // CryptographicException during the padding check at the end.
            CryptoStream cs = new CryptoStream(sourceStream, this.symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read);

            int written;
            byte[] stuff = new byte[1024];

            do
            {
                // Loops until the decrypting stream returns 0, which happens only after the final
                // block has been unpadded.
                written = cs.Read(stuff, 0, 1024);
                destinationStream.Write(stuff, 0, written);
            }
            while (written > 0);
        }

        /// <summary>
        /// Verschlüsselt den gegebenen String.
        /// </summary>
        /// <param name="source">String zum verschlüsseln.</param>
        /// <returns>Der verschlüsselte String.</returns>
        /// <remarks>
        /// Es muss entweder ein Schlüssel (<c>Key</c> bzw.
        /// <c>KeyString</c>) vorgegeben oder erzeugt werden.
        /// </remarks>
        public string Encrypt(string source)
        {
            // Plain text is encoded as UTF-8 before encryption, so any Unicode text is allowed
            // here, unlike the key string.
            using (MemoryStream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(source)))
            {
                using (MemoryStream outputStream = new MemoryStream())
                {
                    inputStream.Position = 0;
                    this.Encrypt(inputStream, outputStream);
                    outputStream.Position = 0;

                    byte[] outArray = outputStream.ToArray();
                    // Ciphertext bytes are mapped one-to-one to ISO-8859-1 characters, so the
                    // result has the same length as the ciphertext in bytes and may contain
                    // non-printable characters.
                    return this.stringEncoding.GetString(outArray);
                }
            }
        }

        /// <summary>
        /// Entschlüsselt den gegebenen String.
        /// </summary>
        /// <param name="source">String zum entschlüsseln.</param>
        /// <returns>Der entschlüsselte String.</returns>
        /// <remarks>
        /// Es muss entweder ein Schlüssel (<c>Key</c> bzw.
        /// <c>KeyString</c>) vorgegeben oder erzeugt werden.
        /// </remarks>
        public string Decrypt(string source)
        {
            // The input must be a string produced by Encrypt(string): ISO-8859-1 reverses the byte
            // mapping and UTF-8 decodes the plaintext.
            using (MemoryStream inputStream = new MemoryStream(this.stringEncoding.GetBytes(source)))
            {
                using (MemoryStream outputStream = new MemoryStream())
                {
                    this.Decrypt(inputStream, outputStream);
                    outputStream.Position = 0;
                    
                    byte[] outArray = outputStream.ToArray();
                    return Encoding.UTF8.GetString(outArray);
                }
            }
        }
    }
}
