using System.Security.Cryptography;
using System.Text;

public class Utilities
{
    // PlayerPrefs key of the hash that guards the saved money.
    public static string moneyVerifyField = "moneyVerify";

    /// <summary>
    /// Lower-case hex MD5 of the string's UTF-8 bytes.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hashBytes = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder hash = new StringBuilder();
        foreach (byte b in hashBytes)
        {
            hash.Append(b.ToString("x2"));
        }
        return hash.ToString();
    }
}
