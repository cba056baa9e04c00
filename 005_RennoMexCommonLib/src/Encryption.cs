using System;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Encryption of data using a password
    /// </summary>
    public static class Encryption
    {


        /// <summary>
        /// Symmmetric encryption using Rijndael encryption algorithm provided
        /// by the .NET Framework
        /// Using ISO10126 padding mode
        /// </summary>
        /// <param name="data">string of data to encrypt</param>
        /// <param name="password">Password used to encrypt data</param>
        /// <returns>string, returns an encrypted string representing the original data.</returns>
        public static string EncryptData(string data, string password)
        {
            // check right arguments
            if (data == null)
            {
                // data is null
                throw new ArgumentNullException("Encryption: data is null");
            }
            if (password == null)
            {
                // password is null
                throw new ArgumentNullException("Encryption: password is null");
            }

            // The text is UTF-8 encoded here, and DecryptData decodes with UTF-8, so both must
            // change together. An empty string gives zero bytes, which the byte overload rejects
            // with ArgumentNullException.
            byte[] returnArray = EncryptData(Encoding.UTF8.GetBytes(data),
                                             password,
                                             PaddingMode.ISO10126);

            // return as base64
            return Convert.ToBase64String(returnArray);
        }

        /// <summary>
        /// Symmetric decryption of data that has been passed
        /// by Method EncryptData.
        /// Using ISO10126 padding mode
        /// </summary>
        /// <param name="data">base64 encoded string of data to decrypt.</param>
        /// <param name="password">Password to use for decryption.</param>
        /// <returns>string, returns the original data.</returns>
        public static string DecryptData(string data, string password)
        {

            // check right arguments
            if (data == null)
            {
                // data is null
                throw new ArgumentNullException("Decryption: data is null");
            }
            if (password == null)
            {
                // password is null
                throw new ArgumentNullException("Decryption: password is null");
            }

            // base64 encoded strings do always have a length mulitple of 4
            byte[] base64DecodedArray = Convert.FromBase64String(data);

            // Input that is not valid Base64 already threw FormatException on the line above. An
            // empty string decodes to zero bytes, which the byte overload rejects.
            byte[] returnArray = DecryptData(base64DecodedArray,
                                             password,
                                             PaddingMode.ISO10126);
            
            // convert to string
            return Encoding.UTF8.GetString(returnArray);
        }

        /// <summary>
        /// This routine encrypts a byte array, by using the Rijndael implementation
        /// of the .NET Framework.
        /// The salt value used is Salt.
        /// Rijndael uses a 128bit key.
        /// </summary>
        /// <param name="data">data byte array which is to be encrypted.</param>
        /// <param name="password">password used to generate encryption key.</param>
        /// <param name="paddingMode">Encryption mode.</param>
        /// <returns>byte, returns byte array containing encrypted data.</returns>
        public static byte[] EncryptData(byte[] data, string password, PaddingMode paddingMode)
        {

            // An empty array is rejected like null, with ArgumentNullException.
            if ((data == null) || (data.Length == 0))
            {
                // data is null
                throw new ArgumentNullException("Encryption: data is null");
            }
            if (password == null)
            {
                // password is null
                throw new ArgumentNullException("Encryption: password is null");
            }

            // create password derived bytes
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, Encoding.UTF8.GetBytes("Salt"));

            // create an instance of the encryption algorithm
            RijndaelManaged rm = new RijndaelManaged();
            // The padding mode must be the same one given to DecryptData. ISO10126 fills the
            // padding with random bytes, so the last block can differ between two runs on the same
            // data.
            rm.Padding = paddingMode;

            // Key and IV come from one derived byte stream: the first 16 bytes are the key and the
            // next 16 are the IV. Arguments are evaluated left to right, so swapping the calls
            // changes both. DecryptData must use the same password, salt and order.
            ICryptoTransform encryptor = rm.CreateEncryptor(pdb.GetBytes(16), pdb.GetBytes(16));

            using (MemoryStream memoryStream = new MemoryStream())
            {

                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {

                    // write data to encrypt to stream
                    cryptoStream.Write(data, 0, data.Length);

                    // close the stream
                    cryptoStream.FlushFinalBlock();
                    // This is read after FlushFinalBlock so the padded last block is included.
                    // ISO10126 always adds padding, so 20 bytes give 32 and 16 bytes give 32.
                    return memoryStream.ToArray();
                }
            }

        }

        /// <summary>
        /// This routine decrypts a byte array previously encrypted 
        /// by Method EncryptData, by using the Rijndael implementation
        /// of the .NET Framework.
        /// The salt value used is Salt.
        /// Rijndael uses a 128bit key.
        /// </summary>
        /// <param name="data">data byte array which is to be decrypted.</param>
        /// <param name="password">password used to generate decryption key.</param>
        /// <param name="paddingMode">Encryption mode.</param>
        /// <returns>byte, returns byte array containing decrypted data.</returns>
        public static byte[] DecryptData(byte[] data, string password, PaddingMode paddingMode)
        {
            if ((data == null) || (data.Length == 0))
            {
                // data is null
                throw new ArgumentNullException("Decryption: data is null");
            }
            if (password == null)
            {
                // password is null
                throw new ArgumentNullException("Decryption: password is null");
            }

            // create password derived bytes
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, Encoding.UTF8.GetBytes("Salt"));

            // create an instance of the encryption algorithm
            RijndaelManaged rm = new RijndaelManaged();
            rm.Padding = paddingMode;

            // Key and IV must be derived in the same order as in EncryptData, or decryption yields
            // different bytes.
            ICryptoTransform decrypt = rm.CreateDecryptor(pdb.GetBytes(16), pdb.GetBytes(16));

            using (MemoryStream msDecrypt = new MemoryStream(data))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decrypt, CryptoStreamMode.Read))
                {

                    // size read will be smaller than input
                    byte[] readData = new byte[data.Length];
                    // keep track of how many chars we really got back
                    int intSizeReturned = 0;
                    // read the decrypted data
                    intSizeReturned = csDecrypt.Read(readData, 0, readData.Length);

                    // if data is completely read, return that one
                    if (intSizeReturned < readData.Length)
                    {
                        // we need to truncate it
                        byte[] returnData = new byte[intSizeReturned];
                        // The buffer is as long as the ciphertext, which bounds the plaintext. For
                        // example, 32 bytes of ciphertext holding 20 bytes of data read 20, and
                        // those 20 are copied out.
                        Buffer.BlockCopy(readData, 0, returnData, 0, intSizeReturned);
                        return returnData;
                    }
                    else
                    {
                        // This is reached only when the read filled the whole buffer.
                        return readData;
                    }
                }
            }

        }
    }
}
