/*
 * Shared helpers for parsing enum values from log text, checking strings for blacklisted
 * characters, gzip compression and password-based string encryption. Four parsers build a name
 * table lazily on their first call under a lock and then look names up in it. The game and
 * language parsers instead scan their enum on every call. Unrecognised names don't throw; they
 * yield None, Unkown or Error depending on the method. EncryptString and DecryptString derive the
 * key and IV the same way and in the same order, so a change to one has to be mirrored in the
 * other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GuildStats_Shared_All
{
  public static class GSUtilities
  {
    /// <summary>
    /// Lock objects for the lazy table builds; GetDamageTypeFromString and GetExtraInfoFromString
    /// both enter gLockExtraInfo.
    /// </summary>
    private static object gLockActionList = new object();
    private static object gLockExtraInfo = new object();
    private static object gLockDamageType = new object();
    private static object gLockEntityType = new object();
    /// <summary>
    /// Characters that StringContainsBadChars looks for and GetBadCharsList reports: pipe, single
    /// quote and double quote.
    /// </summary>
    public static string[] gSqlBlackList = new string[3]
    {
      "|",
      "'",
      "\""
    };
    /// <summary>
    /// Name-to-value tables, null until the matching parser's first call fills them.
    /// </summary>
    private static Dictionary<string, eActionType> gActionType;
    private static Dictionary<string, eExtraInfo> gExtraInfoList;
    private static Dictionary<string, eDamageType> gDamageTypeList;
    private static Dictionary<string, eEntityType> gEntityTypeList;

    /// <summary>
    /// Text is split on commas and spaces, and each piece that names a single damage flag is OR-ed
    /// into the result. Pieces that match nothing are ignored, including the empty ones produced
    /// between ", ". If nothing matches, the result is Unkown rather than None.
    /// </summary>
    public static eDamageType GetDamageTypeFromString(string DmgTypes)
    {
      if (DmgTypes == "None" || DmgTypes == "#None#")
        return eDamageType.None;
      object gLockExtraInfo = GSUtilities.gLockExtraInfo;
      Monitor.Enter(gLockExtraInfo);
      try
      {
        if (GSUtilities.gDamageTypeList == null)
        {
          GSUtilities.gDamageTypeList = new Dictionary<string, eDamageType>();
          // Keys are the names of the single-bit values 1<<0 up to 1<<(n-1), where n is the number
          // of declared members, so only names of those values are recognised.
          int length = Enum.GetValues(typeof (eDamageType)).Length;
          for (int index = 0; index < length; ++index)
          {
            eDamageType damageType = (eDamageType) (1 << index);
            GSUtilities.gDamageTypeList.Add(damageType.ToString(), damageType);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockExtraInfo);
      }
      string[] typeNames = DmgTypes.Split(',', ' ');
      // Unkown stands for nothing found yet: the first match replaces it instead of being OR-ed
      // with it, so Unkown's own bits are not combined into a match.
      eDamageType combinedType = eDamageType.Unkown;
      foreach (string key in typeNames)
      {
        eDamageType foundType = eDamageType.None;
        if (GSUtilities.gDamageTypeList.TryGetValue(key, out foundType))
        {
            if (combinedType == eDamageType.Unkown)
                combinedType = foundType;
            else
            {
                combinedType |= foundType;
          }
        }
      }
      return combinedType;
    }

    /// <summary>
    /// Same splitting and lookup as the damage parser, but the result starts at None and every
    /// match is OR-ed in, so unmatched text yields None.
    /// </summary>
    public static eExtraInfo GetExtraInfoFromString(string ExtraInfos)
    {
      if (ExtraInfos == "None" || ExtraInfos == "#None#")
        return eExtraInfo.None;
      object gLockExtraInfo = GSUtilities.gLockExtraInfo;
      Monitor.Enter(gLockExtraInfo);
      try
      {
        if (GSUtilities.gExtraInfoList == null)
        {
          GSUtilities.gExtraInfoList = new Dictionary<string, eExtraInfo>();
          int length = Enum.GetValues(typeof (eExtraInfo)).Length;
          for (int index = 0; index < length; ++index)
          {
            eExtraInfo extraInfo = (eExtraInfo) (1 << index);
            GSUtilities.gExtraInfoList.Add(extraInfo.ToString(), extraInfo);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockExtraInfo);
      }
      string[] infoNames = ExtraInfos.Split(',', ' ');
      eExtraInfo combinedInfo = eExtraInfo.None;
      foreach (string key in infoNames)
      {
        eExtraInfo foundInfo = eExtraInfo.None;
        if (GSUtilities.gExtraInfoList.TryGetValue(key, out foundInfo))
          combinedInfo |= foundInfo;
      }
      return combinedInfo;
    }

    /// <summary>
    /// Exact, case-sensitive name lookup; a name not in the table gives Error.
    /// </summary>
    public static eActionType GetActionTypeFromString(string sActionType)
    {
      object gLockActionList = GSUtilities.gLockActionList;
      Monitor.Enter(gLockActionList);
      try
      {
        if (GSUtilities.gActionType == null)
        {
          GSUtilities.gActionType = new Dictionary<string, eActionType>();
          int length = Enum.GetValues(typeof (eActionType)).Length;
          // Action values are taken as 1 through n rather than 0 through n-1, so the table holds
          // the names of the values numbered 1 to n.
          for (int index = 1; index <= length; ++index)
          {
            eActionType actionType = (eActionType) index;
            GSUtilities.gActionType.Add(actionType.ToString(), actionType);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockActionList);
      }
      eActionType foundType = eActionType.Error;
      if (GSUtilities.gActionType.TryGetValue(sActionType, out foundType))
        return foundType;
      return eActionType.Error;
    }

    /// <summary>
    /// Entity values 0 through n-1 are tabled by name; an unknown name gives Error.
    /// </summary>
    public static eEntityType GetEntityTypeFromString(string EntType)
    {
      object gLockEntityType = GSUtilities.gLockEntityType;
      Monitor.Enter(gLockEntityType);
      try
      {
        if (GSUtilities.gEntityTypeList == null)
        {
          GSUtilities.gEntityTypeList = new Dictionary<string, eEntityType>();
          int length = Enum.GetValues(typeof (eEntityType)).Length;
          for (int index = 0; index < length; ++index)
          {
            eEntityType entityType = (eEntityType) index;
            GSUtilities.gEntityTypeList.Add(entityType.ToString(), entityType);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockEntityType);
      }
      eEntityType foundType = eEntityType.Error;
      if (GSUtilities.gEntityTypeList.TryGetValue(EntType, out foundType))
        return foundType;
      return eEntityType.Error;
    }

    /// <summary>
    /// Compares each value's ToString name on every call with no cache; no match gives Error.
    /// </summary>
    public static eGame GetGameTypeFromString(string sGame)
    {
      int length = Enum.GetValues(typeof (eGame)).Length;
      for (int index = 0; index < length; ++index)
      {
        eGame game = (eGame) index;
        if (game.ToString() == sGame)
          return game;
      }
      return eGame.Error;
    }

    /// <summary>
    /// Same linear scan as the game parser; no match gives Unkown.
    /// </summary>
    public static eLanguageList GetLanguageFromString(string sLang)
    {
      int length = Enum.GetValues(typeof (eLanguageList)).Length;
      for (int index = 0; index < length; ++index)
      {
        eLanguageList language = (eLanguageList) index;
        if (language.ToString() == sLang)
          return language;
      }
      return eLanguageList.Unkown;
    }

    /// <summary>
    /// Returns true as soon as any blacklisted substring occurs in the text; the ref parameter is
    /// only read.
    /// </summary>
    public static bool StringContainsBadChars(ref string TextToCheck)
    {
      for (int index = 0; index < GSUtilities.gSqlBlackList.Length; ++index)
      {
        if (TextToCheck.Contains(GSUtilities.gSqlBlackList[index]))
          return true;
      }
      return false;
    }

    public static string GetBadCharsList()
    {
      StringBuilder stringBuilder = new StringBuilder();
      for (int index = 0; index < GSUtilities.gSqlBlackList.Length; ++index)
        stringBuilder.Append(GSUtilities.gSqlBlackList[index]);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Value overload that forwards to the ref version, so callers can pass literals or properties.
    /// </summary>
    public static bool StringContainsBadChars(string TextToCheck)
    {
      return GSUtilities.StringContainsBadChars(ref TextToCheck);
    }

    /// <summary>
    /// Closing the gzip stream writes its final block and the gzip footer into memoryStream, so
    /// ToArray must come after Close or the output is incomplete.
    /// </summary>
    public static byte[] Compress(byte[] data)
    {
      MemoryStream memoryStream = new MemoryStream();
      using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
      {
        gzipStream.Write(data, 0, data.Length);
        gzipStream.Close();
        return memoryStream.ToArray();
      }
    }

    public static byte[] Decompress(byte[] data)
    {
      // Reads the decompressed stream in 4096-byte chunks until Read returns 0, so output of any
      // length is collected.
      MemoryStream compressedStream = new MemoryStream(data);
      GZipStream gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress);
      MemoryStream decompressedStream = new MemoryStream();
      byte[] buffer = new byte[4096];
      int count;
      while ((count = gzipStream.Read(buffer, 0, buffer.Length)) > 0)
        decompressedStream.Write(buffer, 0, count);
      return decompressedStream.ToArray();
    }

    /// <summary>
    /// Encrypts the UTF-16 bytes of InputText with a Rijndael transform and returns Base64. The
    /// 32-byte key and then the 16-byte IV both come, in that order, from one PasswordDeriveBytes
    /// instance.
    /// </summary>
    public static string EncryptString(string InputText, string Password, string Salt)
    {
      RijndaelManaged rijndael = new RijndaelManaged();
      byte[] plainBytes = Encoding.Unicode.GetBytes(InputText);
      // The salt bytes passed to the derivation are the ASCII digits of Salt's length, e.g. an
      // 8-character Salt gives the bytes of "8".
      byte[] saltBytes = Encoding.ASCII.GetBytes(Salt.Length.ToString());
      PasswordDeriveBytes deriveBytes = new PasswordDeriveBytes(Password, saltBytes);
      // These assignments only drop the local references.
      Password = null;
      saltBytes = null;
      Salt = null;
      ICryptoTransform encryptor = rijndael.CreateEncryptor(deriveBytes.GetBytes(32), deriveBytes.GetBytes(16));
      MemoryStream encryptedStream = new MemoryStream();
      CryptoStream cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write);
      cryptoStream.Write(plainBytes, 0, plainBytes.Length);
      // FlushFinalBlock writes the padded last block; reading the stream before it would miss that
      // block.
      cryptoStream.FlushFinalBlock();
      byte[] encryptedBytes = encryptedStream.ToArray();
      encryptedStream.Close();
      cryptoStream.Close();
      return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// Mirrors EncryptString: Base64 decode, the same key and IV derivation in the same order, then
    /// UTF-16 decode.
    /// </summary>
    public static string DecryptString(string InputText, string Password, string Salt)
    {
      RijndaelManaged rijndael = new RijndaelManaged();
      byte[] encryptedBytes = Convert.FromBase64String(InputText);
      PasswordDeriveBytes deriveBytes = new PasswordDeriveBytes(Password, Encoding.ASCII.GetBytes(Salt.Length.ToString()));
      ICryptoTransform decryptor = rijndael.CreateDecryptor(deriveBytes.GetBytes(32), deriveBytes.GetBytes(16));
      MemoryStream encryptedStream = new MemoryStream(encryptedBytes);
      CryptoStream cryptoStream = new CryptoStream(encryptedStream, decryptor, CryptoStreamMode.Read);
      // Padding only adds bytes, so the ciphertext length bounds the plaintext length and this
      // buffer is large enough; only the count bytes actually read are decoded.
      byte[] plainBytes = new byte[encryptedBytes.Length];
      int count = cryptoStream.Read(plainBytes, 0, plainBytes.Length);
      encryptedStream.Close();
      cryptoStream.Close();
      return Encoding.Unicode.GetString(plainBytes, 0, count);
    }
  }
}
