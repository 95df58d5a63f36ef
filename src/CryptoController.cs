/*
 * At Awake, turns one hex string into bytes and uses them in a fixed order: first a key for each
 * anti-cheat obscured type, then two 8-byte blocks. The first block is the key for DES-CBC string
 * encryption. Encrypt returns base64 of the IV followed by the ciphertext, and Decrypt reads the
 * IV back from the first block. A static SHA-256 helper gives a lowercase hex digest.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CryptoController : Singleton<CryptoController>
{
  public string stringKey = "YOUR_HEX_CRYPTO_KEY";
  private byte[] bytesKey;
  /// <summary>
  /// The DES key, filled in Initialize and used by both encrypt and decrypt.
  /// </summary>
  private byte[] bytes1;
  private byte[] bytes2;

  private void Awake()
  {
    base.Awake();
    // Keys must exist before any obscured value or encryption is used.
    this.Initialize();
  }

  private void Initialize()
  {
    // The offsets below use 65 bytes for the obscured types, then 32 for the two 16-byte string
    // keys, then 8 for each DES block. That is 113 bytes, or 226 hex characters, in total. A
    // shorter key makes BitConverter or Array.Copy throw.
    this.bytesKey = CryptoController.GetBytesFromHexString(this.stringKey);
    // Each key moves the offset by its own byte width. Reordering or resizing one step shifts
    // every key after it.
    var offset = 0;
    ObscuredBool.SetNewCryptoKey(bytesKey[offset]);
    offset += 1;
    ObscuredByte.SetNewCryptoKey(bytesKey[offset]);
    offset += 1;
    ObscuredChar.SetNewCryptoKey(BitConverter.ToChar(bytesKey, offset));
    offset += 2;
    ObscuredDecimal.SetNewCryptoKey(BitConverter.ToInt64(bytesKey, offset));
    offset += 8;
    ObscuredDouble.SetNewCryptoKey(BitConverter.ToInt64(bytesKey, offset));
    offset += 8;
    ObscuredFloat.SetNewCryptoKey(BitConverter.ToInt32(bytesKey, offset));
    offset += 4;
    ObscuredInt.SetNewCryptoKey(BitConverter.ToInt32(bytesKey, offset));
    offset += 4;
    ObscuredLong.SetNewCryptoKey(BitConverter.ToInt64(bytesKey, offset));
    offset += 8;
    ObscuredQuaternion.SetNewCryptoKey(BitConverter.ToInt32(bytesKey, offset));
    offset += 4;
    ObscuredSByte.SetNewCryptoKey((sbyte) bytesKey[offset]);
    offset += 1;
    ObscuredShort.SetNewCryptoKey(BitConverter.ToInt16(bytesKey, offset));
    offset += 2;
    ObscuredUInt.SetNewCryptoKey(BitConverter.ToUInt32(bytesKey, offset));
    offset += 4;
    ObscuredULong.SetNewCryptoKey(BitConverter.ToUInt64(bytesKey, offset));
    offset += 8;
    ObscuredUShort.SetNewCryptoKey(BitConverter.ToUInt16(bytesKey, offset));
    offset += 2;
    ObscuredVector2.SetNewCryptoKey(BitConverter.ToInt32(bytesKey, offset));
    offset += 4;
    ObscuredVector3.SetNewCryptoKey(BitConverter.ToInt32(bytesKey, offset));
    offset += 4;
    var stringKeyLength = 16;
    var stringKeyBytes = new byte[stringKeyLength];
    Array.Copy(bytesKey, offset, stringKeyBytes, 0, stringKeyLength);
    offset += stringKeyLength;
    ObscuredPrefs.SetNewCryptoKey(stringKeyBytes.ToString());
    Array.Copy(bytesKey, offset, stringKeyBytes, 0, stringKeyLength);
    offset += stringKeyLength;
    ObscuredString.SetNewCryptoKey(stringKeyBytes.ToString());
    // DES has a 64-bit block, so blockLength is 8.
    var blockLength = new DESCryptoServiceProvider().BlockSize / 8;
    this.bytes1 = new byte[blockLength];
    this.bytes2 = new byte[blockLength];
    Array.Copy(bytesKey, offset, bytes1, 0, blockLength);
    offset += blockLength;
    Array.Copy(bytesKey, offset, bytes2, 0, blockLength);
  }

  private static byte[] GetBytes(string str)
  {
    // Copies the raw UTF-16 code units, two bytes per character.
    var dst = new byte[str.Length * 2];
    Buffer.BlockCopy(str.ToCharArray(), 0, dst, 0, dst.Length);
    return dst;
  }

  private static byte[] GetBytesFromHexString(string hex)
  {
    // Parses two characters at each even position, so "0aff" gives {0x0A, 0xFF}. An odd-length
    // string makes the last Substring throw.
    return Enumerable.Range(0, hex.Length)
      .Where(x => x % 2 == 0)
      .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
      .ToArray();
  }

  public string Encrypt(string stringToEncrypt)
  {
    return Convert.ToBase64String(EncryptToBytes(stringToEncrypt));
  }

  public byte[] EncryptToBytes(string stringToEncrypt)
  {
    // Null or empty input gives an empty array, and Encrypt turns that into an empty string.
    if (string.IsNullOrEmpty(stringToEncrypt)) return new byte[0];
    var bytes = System.Text.Encoding.UTF8.GetBytes(stringToEncrypt);
    using (var cryptoServiceProvider = new DESCryptoServiceProvider())
    {
      cryptoServiceProvider.Key = bytes1;
      cryptoServiceProvider.Mode = CipherMode.CBC;
      cryptoServiceProvider.Padding = PaddingMode.PKCS7;
      using (var memoryStream = new MemoryStream())
      {
        // A new provider supplies its own random IV. It is written first so DecryptFromBytes can
        // recover it.
        memoryStream.Write(cryptoServiceProvider.IV, 0, cryptoServiceProvider.IV.Length);
        using (var cryptoTransform = cryptoServiceProvider.CreateEncryptor())
        {
          // PKCS7 pads up to whole 8-byte blocks. For example, 5 UTF-8 bytes become 8 bytes of
          // ciphertext, and 16 bytes in total with the IV.
          var inputBuffer = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
          memoryStream.Write(inputBuffer, 0, inputBuffer.Length);
        }

        return memoryStream.ToArray();
      }
    }
  }

  public string Decrypt(string encryptedString)
  {
    if (string.IsNullOrEmpty(encryptedString)) return string.Empty;
    // Convert.FromBase64String throws on text that is not valid base64.
    return DecryptFromBytes(Convert.FromBase64String(encryptedString));
  }

  public string DecryptFromBytes(byte[] encryptedBytes)
  {
    if (encryptedBytes == null || encryptedBytes.Length == 0) return string.Empty;
    using (var cryptoServiceProvider = new DESCryptoServiceProvider())
    {
      cryptoServiceProvider.Key = bytes1;
      cryptoServiceProvider.Mode = CipherMode.CBC;
      cryptoServiceProvider.Padding = PaddingMode.PKCS7;
      var destinationArray = new byte[cryptoServiceProvider.IV.Length];
      // The first 8 bytes are the IV and the rest is ciphertext. Input shorter than 8 bytes makes
      // the copy throw.
      Array.Copy(encryptedBytes, 0, destinationArray, 0, destinationArray.Length);
      cryptoServiceProvider.IV = destinationArray;
      using (var cryptoTransform = cryptoServiceProvider.CreateDecryptor())
      {
        var bytes = cryptoTransform.TransformFinalBlock(encryptedBytes, cryptoServiceProvider.IV.Length, encryptedBytes.Length - cryptoServiceProvider.IV.Length);
        return System.Text.Encoding.UTF8.GetString(bytes);
      }
    }
  }

  public static string HashSHA256(string strToEncrypt)
  {
    UTF8Encoding utF8Encoding = new UTF8Encoding();
    // The dashes are removed and the result is lowercased, giving 64 hex characters.
    return BitConverter.ToString(new SHA256Managed().ComputeHash(utF8Encoding.GetBytes(strToEncrypt))).Replace("-", string.Empty).ToLower();
  }
}
