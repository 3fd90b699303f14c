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
    private static object gLockActionList = new object();
    private static object gLockExtraInfo = new object();
    private static object gLockDamageType = new object();
    private static object gLockEntityType = new object();
    public static string[] gSqlBlackList = new string[3]
    {
      "|",
      "'",
      "\""
    };
    private static Dictionary<string, eActionType> gActionType;
    private static Dictionary<string, eExtraInfo> gExtraInfoList;
    private static Dictionary<string, eDamageType> gDamageTypeList;
    private static Dictionary<string, eEntityType> gEntityTypeList;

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
          int length = Enum.GetValues(typeof (eDamageType)).Length;
          for (int index = 0; index < length; ++index)
          {
            eDamageType eDamageType = (eDamageType) (1 << index);
            GSUtilities.gDamageTypeList.Add(((object) eDamageType).ToString(), eDamageType);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockExtraInfo);
      }
      string[] strArray = DmgTypes.Split(',', ' ');
      eDamageType eDamageType1 = eDamageType.Unkown;
      foreach (string key in strArray)
      {
        eDamageType eDamageType2 = eDamageType.None;
        if (GSUtilities.gDamageTypeList.TryGetValue(key, out eDamageType2))
        {
            if (eDamageType1 == eDamageType.Unkown)
                eDamageType1 = eDamageType2;
            else
            {
                eDamageType eDamageType3 = eDamageType1 | eDamageType2;
                eDamageType1 = eDamageType3;
          }
        }
      }
      return eDamageType1;
    }

    public static eExtraInfo GetExtraInfoFromString(string DmgTypes)
    {
      if (DmgTypes == "None" || DmgTypes == "#None#")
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
            eExtraInfo eExtraInfo = (eExtraInfo) (1 << index);
            GSUtilities.gExtraInfoList.Add(((object) eExtraInfo).ToString(), eExtraInfo);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockExtraInfo);
      }
      string[] strArray = DmgTypes.Split(',', ' ');
      eExtraInfo eExtraInfo1 = eExtraInfo.None;
      foreach (string key in strArray)
      {
        eExtraInfo eExtraInfo2 = eExtraInfo.None;
        if (GSUtilities.gExtraInfoList.TryGetValue(key, out eExtraInfo2))
          eExtraInfo1 |= eExtraInfo2;
      }
      return eExtraInfo1;
    }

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
          for (int index = 1; index <= length; ++index)
          {
            eActionType eActionType = (eActionType) index;
            GSUtilities.gActionType.Add(((object) eActionType).ToString(), eActionType);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockActionList);
      }
      eActionType eActionType1 = eActionType.Error;
      if (GSUtilities.gActionType.TryGetValue(sActionType, out eActionType1))
        return eActionType1;
      return eActionType.Error;
    }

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
            eEntityType eEntityType = (eEntityType) index;
            GSUtilities.gEntityTypeList.Add(((object) eEntityType).ToString(), eEntityType);
          }
        }
      }
      finally
      {
        Monitor.Exit(gLockEntityType);
      }
      eEntityType eEntityType1 = eEntityType.Error;
      if (GSUtilities.gEntityTypeList.TryGetValue(EntType, out eEntityType1))
        return eEntityType1;
      return eEntityType.Error;
    }

    public static eGame GetGameTypeFromString(string sGame)
    {
      int length = Enum.GetValues(typeof (eGame)).Length;
      for (int index = 0; index < length; ++index)
      {
        eGame eGame = (eGame) index;
        if (((object) eGame).ToString() == sGame)
          return eGame;
      }
      return eGame.Error;
    }

    public static eLanguageList GetLanguageFromString(string sLang)
    {
      int length = Enum.GetValues(typeof (eLanguageList)).Length;
      for (int index = 0; index < length; ++index)
      {
        eLanguageList eLanguageList = (eLanguageList) index;
        if (((object) eLanguageList).ToString() == sLang)
          return eLanguageList;
      }
      return eLanguageList.Unkown;
    }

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

    public static bool StringContainsBadChars(string TextToCheck)
    {
      return GSUtilities.StringContainsBadChars(ref TextToCheck);
    }

    public static byte[] Compress(byte[] data)
    {
      MemoryStream memoryStream = new MemoryStream();
      using (GZipStream gzipStream = new GZipStream((Stream) memoryStream, CompressionMode.Compress))
      {
        gzipStream.Write(data, 0, data.Length);
        gzipStream.Close();
        return memoryStream.ToArray();
      }
    }

    public static byte[] Decompress(byte[] data)
    {
      MemoryStream memoryStream1 = new MemoryStream(data);
      GZipStream gzipStream = new GZipStream((Stream) memoryStream1, CompressionMode.Decompress);
      MemoryStream memoryStream2 = new MemoryStream();
      byte[] buffer = new byte[4096];
      int count;
      while ((count = gzipStream.Read(buffer, 0, buffer.Length)) > 0)
        memoryStream2.Write(buffer, 0, count);
      return memoryStream2.ToArray();
    }

    public static string EncryptString(string InputText, string Password, string Salt)
    {
      RijndaelManaged rijndael = new RijndaelManaged();
      byte[] plainBytes = Encoding.Unicode.GetBytes(InputText);
      byte[] bytes = Encoding.ASCII.GetBytes(Salt.Length.ToString());
      PasswordDeriveBytes deriveBytes = new PasswordDeriveBytes(Password, bytes);
      Password = (string) null;
      bytes = (byte[]) null;
      Salt = (string) null;
      ICryptoTransform encryptor = rijndael.CreateEncryptor(deriveBytes.GetBytes(32), deriveBytes.GetBytes(16));
      MemoryStream memoryStream1 = new MemoryStream();
      CryptoStream cryptoStream = new CryptoStream((Stream) memoryStream1, encryptor, CryptoStreamMode.Write);
      cryptoStream.Write(plainBytes, 0, plainBytes.Length);
      cryptoStream.FlushFinalBlock();
      byte[] array = memoryStream1.ToArray();
      memoryStream1.Close();
      cryptoStream.Close();
      string str3 = Convert.ToBase64String(array);
      return str3;
    }

    public static string DecryptString(string InputText, string Password, string Salt)
    {
      RijndaelManaged rijndael = new RijndaelManaged();
      byte[] inArray = Convert.FromBase64String(InputText);
      PasswordDeriveBytes deriveBytes = new PasswordDeriveBytes(Password, Encoding.ASCII.GetBytes(Salt.Length.ToString()));
      ICryptoTransform decryptor = rijndael.CreateDecryptor(deriveBytes.GetBytes(32), deriveBytes.GetBytes(16));
      MemoryStream memoryStream = new MemoryStream(inArray);
      CryptoStream cryptoStream = new CryptoStream((Stream) memoryStream, decryptor, CryptoStreamMode.Read);
      byte[] stringArray = new byte[inArray.Length];
      int count = cryptoStream.Read(stringArray, 0, stringArray.Length);
      memoryStream.Close();
      cryptoStream.Close();
      string str = Encoding.Unicode.GetString(stringArray, 0, count);
      return str;
    }
  }
}
