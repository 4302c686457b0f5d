/*
 * Converts a string to hex text by XORing each character with bytes from a 16-bit seed, and
 * converts such text back. Encrypt writes the seed as the first four hex digits, then advances it
 * by seed*137-17 per byte and XORs the low byte with the next character. Decrypt reads the seed
 * back and repeats the same sequence. The seed lives in a field, so each Encrypt call carries on
 * from where the previous call left it.
 */
using System;

namespace GalvoRix
{
    class Encryption
    {
        const int m_MAX_ENCRYPT_LEN = 128;
        short m_random;

        public Encryption()
        {
            GetRandomNumber();
        }
        public void GetRandomNumber()
        {
            int k;
            DateTime d = new DateTime();
            Random rnd = new Random();
            k = rnd.Next() + d.Millisecond;
            m_random = (short)k;
        }

        public string Encrypt(string inputString)
        {
            // Room for up to 128 data bytes plus the two seed bytes and one spare byte.
            byte[] arr = new byte[m_MAX_ENCRYPT_LEN + 2 + 1];
            string ret = "";
            arr[0] = (byte)((m_random >> 8) & 0xff);
            arr[1] = (byte)((m_random) & 0xff);
            ret += arr[0].ToString("X2");
            ret += arr[1].ToString("X2");

            int len;
            len = inputString.Length;
            // Input is capped at 127 characters, so the extra step below still fits in the buffer.
            if (inputString.Length > m_MAX_ENCRYPT_LEN - 1)
            {
                len = m_MAX_ENCRYPT_LEN - 1;
            }
            int i;
            // The extra step emits a bare keystream byte that decrypts to zero and ends the text;
            // short input is padded to six steps, so "ab" gives 4 + 12 = 16 hex digits.
            int to_do = len + 1;
            if (to_do < 6)
            {
                to_do = 6;
            }
            for (i = 0; i < to_do; i++)
            {
                m_random = (short)(m_random * 137 - 17);
                arr[i + 2] = (byte)m_random;
                if (len > 0)
                {
                    int z = 0;
                    // Convert.ToByte throws for characters above 255.
                    z = arr[i + 2] ^ Convert.ToByte(inputString[i]);
                    arr[i + 2] = (byte)z;
                    len -= 1;
                }
                ret += arr[i + 2].ToString("X2");
            }
            return ret;
        }
        public string Decrypt(string inputString)
        {
            try
            {
                if (inputString == string.Empty)
                {
                    return string.Empty;
                }
                string str;

                str = "";
                short sRnd;
                int c1, c2;
                string sub;
                sub = inputString.Substring(0, 2);
                c1 = Convert.ToInt32(sub, 16);
                sub = inputString.Substring(2, 2);
                c2 = Convert.ToInt32(sub, 16);

                // Number of hex pairs after the two seed bytes.
                int count = inputString.Length / 2 - 2;
                if (count > m_MAX_ENCRYPT_LEN - 1)
                {
                    count = m_MAX_ENCRYPT_LEN - 1;
                }
                sRnd = (short)(((c1 << 8) & 0xff00) | (c2 & 0xff));

                for (int i = 0; i < count; i++)
                {
                    sub = inputString.Substring((i + 2) * 2, 2);
                    c1 = Convert.ToInt32(sub, 16);
                    sRnd = (short)((sRnd) * 137 - 17);
                    int z;
                    z = (byte)(sRnd ^ Convert.ToByte(c1));
                    str += Convert.ToChar(z);
                    // A zero byte is the terminator written by the extra step in Encrypt.
                    if (z == 0)
                    {
                        break;
                    }
                }
                // Removes that terminator, which was appended just before the break.
                str = str.Substring(0, str.Length - 1);
                return str;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
