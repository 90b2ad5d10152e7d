/*
 * Turns integers into disguised values and back through two chains of arithmetic steps built from
 * text rules, and also scrambles byte arrays and RSA-encrypts strings. GetEncryptInt and
 * GetDecryptInt return their input unchanged until InitPassFun installs a chain, or after it gets
 * an empty rule. Both chains share the one sum field: each call seeds it, and the steps then
 * rewrite it. DoCrypt and UnCrypt undo each other for the same password, and RSAEncrypt reads its
 * public key from the game init data.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class EncryptModel
{
    #region 单利  
    private static EncryptModel instance;
    public static EncryptModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EncryptModel();
            }
            return instance;
        }
    }
    public EncryptModel() { }
    #endregion

    public string aaa = "*|1,+|2,+|2,+|3,+|4";

    /// <summary>
    /// Working value for every step delegate: the caller writes its input here, each step rewrites
    /// it, and the caller reads the final value back.
    /// </summary>
    private int sum = 0;
    #region 委托设置

    public delegate void Compute();
    private static Compute fk;
    public event Compute encryptEvents;
    public event Compute decryptEvents;
    public event Compute computeEvents;

    /// <summary>
    /// Parses comma-separated op|number rules into one multicast delegate whose steps run left to
    /// right. For example, "*|2,+|3" applied to 5 gives 5*2=10, then 10+3=13. Unknown operators are
    /// skipped. A part with no '|', or a number that is not an integer, throws before encryptEvents
    /// or decryptEvents is replaced.
    /// </summary>
    public void InitPassFun(string passStr,bool isEncryptType)
    {
        // Empty rules reset both chains, not only the one that isEncryptType names.
        if (string.IsNullOrEmpty(passStr))
        {
            computeEvents = delegate { };
            encryptEvents = computeEvents;
            decryptEvents = computeEvents;
            return ;
        }

        string[] mStr = passStr.Split(',');

        // Cleared so that new steps don't add onto an earlier rule. A chain already handed to the
        // other event keeps its own steps, because combining delegates builds a new delegate.
        computeEvents = null;
        for (int i = 0; i < mStr.Length; i++)
        {
            string[] childStr = mStr[i].Split('|');
            int num = int.Parse(childStr[1]);
            switch (childStr[0])
            {
                case "*":
                    computeEvents += delegate
                    {
                        sum *= num;
                    };
                    break;
                // Integer division truncates, and a zero divisor throws when the chain runs, not
                // while the rules are parsed.
                case "/":
                    computeEvents += delegate
                    {
                        sum /= num;
                    };
                    break;
                case "-":
                    computeEvents += delegate
                    {
                        sum -= num;
                    };
                    break;
                case "+":
                    computeEvents += delegate
                    {
                        sum += num;
                    };
                    break;
                default:
                    break;
            }
        }

        if (isEncryptType)
        {
            encryptEvents = computeEvents;
        }
        else
        {
            decryptEvents = computeEvents;
        }
    }

    /// <summary>
    /// Seeds sum, runs the encrypt steps in rule order and returns sum.
    /// </summary>
    public int GetEncryptInt(int originalInt)
    {
        sum = originalInt;
        if (encryptEvents != null)
        {
            encryptEvents();
        }
        return sum;
    }

    /// <summary>
    /// Runs the separately supplied decrypt rules; it does not invert the encrypt steps itself.
    /// </summary>
    public int GetDecryptInt(int inputInt)
    {
        sum = inputInt;
        if (decryptEvents != null)
        {
            decryptEvents();
        }
        return sum;
    }

    private int Add(int a) { return a; }
    private int Sub(int a, int b) { return a - b; }
    private int Mul(int a, int b) { return a * b; }
    private int Div(int a, int b) { return a / b; }

    #endregion

    /// <summary>
    /// Encrypts the UTF-8 bytes of obj.ToString() in blocks of at most 245 bytes, each with PKCS#1
    /// v1.5 padding. The ciphertexts are joined, Base64-encoded and URL-escaped. Example: 600 bytes
    /// become blocks of 245, 245 and 110, giving three ciphertexts in a row.
    /// </summary>
    public static string RSAEncrypt(System.Object obj)
    {
        string sourceStr = obj.ToString();
        int splitLength = 245;

        //初始化RSA对象 同时将公钥导入(分段加密时会用到)
        RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
        // The key arrives as XML in the init data, so GetInitData must have stored mGameData
        // first.
        RSA.FromXmlString(FightGameData.Instance.mGameData.pubKey);
        byte[] EncryptData;
        byte[] Buffer = Encoding.UTF8.GetBytes(sourceStr);
        int Length = Buffer.Length;
        int offset = 0;
        int EndPos = 0;
        byte[] Data;
        MemoryStream Stream = new MemoryStream();
            while (Length - offset > 0)
            {
                byte[] tempBuffer = new byte[Math.Min(splitLength, Length - offset)];
                if (Length - offset > splitLength)
                {
                    Array.Copy(Buffer, offset, tempBuffer, 0, splitLength);
                    Data = RSA.Encrypt(tempBuffer, false);
                }
                else
                {
                    Array.Copy(Buffer, offset, tempBuffer, 0, Length - offset);
                    Data = RSA.Encrypt(tempBuffer, false);
                }
                Stream.Write(Data, 0, Data.Length);
                EndPos++;
                offset = EndPos * splitLength;
            }
            EncryptData = Stream.ToArray();
        return UnityWebRequest.EscapeURL(Convert.ToBase64String(EncryptData), Encoding.UTF8);
    }


    static byte[] keyData = null;
    /// <summary>
    /// Changes buf in place and returns the same array. Each byte is XORed with the low byte of the
    /// current password character, then rotated right by that character's code mod 8, reusing the
    /// password cyclically. Example with a character of code 65: 0x03 XOR 0x41 = 0x42, and rotating
    /// right by 1 gives 0x21.
    /// </summary>
    public static byte[] DoCrypt(byte[] buf, string password = "CRYPT_PASSWORD_PLACEHOLDER")
    {
        if (buf == null) return null;
        int count = 0;
        for (int i = 0; i < buf.Length; i++)
        {
            if (count >= password.Length)
            {
                count = 0;
            }
            //先异或
            byte buf2 = (byte)(buf[i] ^ password[count]);
            //然后移动位数
            int index = password[count] % 8;
            //左移
            byte buf3 = (byte)(buf2 << (8 - index));
            //右移
            byte buf4 = (byte)(buf2 >> index);


            buf[i] = (byte)(buf3 | buf4);
            count++;
        }

        return buf;
    }
    /// <summary>
    /// Reverses DoCrypt for the same password: rotate left by the same amount, then XOR. Continuing
    /// the example, 0x21 rotated left by 1 is 0x42, and 0x42 XOR 0x41 gives back 0x03.
    /// </summary>
    public static byte[] UnCrypt(byte[] buf, string password = "CRYPT_PASSWORD_PLACEHOLDER")
    {
        if (buf == null) return null;
        int count = 0;
        for (int i = 0; i < buf.Length; i++)
        {
            if (count >= password.Length)
            {
                count = 0;
            }
            //移动位数
            int index = password[count] % 8;
            //左移
            byte buf4 = (byte)(buf[i] << index);
            //右移
            byte buf3 = (byte)(buf[i] >> (8 - index));

            //先异或
            byte buf2 = (byte)(buf3 | buf4);

            buf[i] = (byte)(buf2 ^ password[count]);
            count++;
        }

        return buf;
    }
}
