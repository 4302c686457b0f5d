/*
 * Checks an eight-byte authorization code against a device serial number and hardware identity,
 * and stores codes in a per-model file. SetModelName must run first, because it builds the file
 * path that RemoveACFile, WriteAuthorizationCodeToFile and ReadAuthorizationCodeFromFile use.
 * Authorization copies part of the serial and the hardware identity into fields, mixes them into
 * eight bytes, encrypts those with a key set up at construction, and compares the result to the
 * supplied code. The serial and identity fields are overwritten on each Authorization call, so
 * concurrent calls on one instance share them.
 */
using System;
using System.IO;
using System.Text;
using MelveTix;

namespace GalvoRix
{
    class AuthorizeCode
    {
        /// <summary>
        /// Key passed to blf_key in EncryptAC with a length of 16; InitEncryptionKey replaces this
        /// array, so its byte count follows the encoded string.
        /// </summary>
        private byte[] m_FACKey = new byte[16];
        private byte[] m_FunRegKey = new byte[16];
        private string m_modelName = string.Empty;
        private string m_acFileName = string.Empty;
        /// <summary>
        /// Eight bytes taken from the serial number by SetSNHI: its first two bytes followed by
        /// bytes 10 to 15.
        /// </summary>
        private byte[] _rawSerialNumber = new byte[8];
        /// <summary>
        /// Hardware identity as received, still encrypted; CalculateRawAC decrypts a copy, so this
        /// stays unchanged between calls.
        /// </summary>
        private byte[] _encryptedHI = new byte[8];

        public AuthorizeCode()
        {
            InitEncryptionKey();
        }

        private void InitEncryptionKey()
        {
            string keyStr = "KEY_PLACEHOLDER_";
            // Code page 0 selects the system default encoding, so the key bytes come from that
            // encoding of the string.
            Encoding ec = System.Text.Encoding.GetEncoding(0);
            m_FACKey = ec.GetBytes(keyStr);
            keyStr = "REGKEY_PLACEHOLD";
            m_FunRegKey = ec.GetBytes(keyStr);
        }

        /// <summary>
        /// Maps one character through a fixed substitution table that covers digits and ASCII
        /// letters; any other character maps to '\0'.
        /// </summary>
        private char SdMapTable(char cIn)
        {
            char Rtn = '\0';
            switch (cIn)
            {
                case '0':
                    Rtn = 'F';
                    break;
                case '1':
                    Rtn = 'l';
                    break;
                case '2':
                    Rtn = 'E';
                    break;
                case '3':
                    Rtn = 'i';
                    break;
                case '4':
                    Rtn = 'd';
                    break;
                case '5':
                    Rtn = 'J';
                    break;
                case '6':
                    Rtn = 'R';
                    break;
                case '7':
                    Rtn = '5';
                    break;
                case '8':
                    Rtn = 'X';
                    break;
                case '9':
                    Rtn = 'j';
                    break;
                case 'A':
                    Rtn = 'I';
                    break;
                case 'B':
                    Rtn = 'n';
                    break;
                case 'C':
                    Rtn = 'Y';
                    break;
                case 'D':
                    Rtn = 'v';
                    break;
                case 'E':
                    Rtn = 'Z';
                    break;
                case 'F':
                    Rtn = '1';
                    break;
                case 'G':
                    Rtn = 'a';
                    break;
                case 'H':
                    Rtn = 'b';
                    break;
                case 'I':
                    Rtn = 'Q';
                    break;
                case 'J':
                    Rtn = 'm';
                    break;
                case 'K':
                    Rtn = 'k';
                    break;
                case 'L':
                    Rtn = '2';
                    break;
                case 'M':
                    Rtn = 'W';
                    break;
                case 'N':
                    Rtn = 'w';
                    break;
                case 'O':
                    Rtn = '3';
                    break;
                case 'P':
                    Rtn = 'x';
                    break;
                case 'Q':
                    Rtn = 'S';
                    break;
                case 'R':
                    Rtn = 't';
                    break;
                case 'S':
                    Rtn = '0';
                    break;
                case 'T':
                    Rtn = 'u';
                    break;
                case 'U':
                    Rtn = 'A';
                    break;
                case 'V':
                    Rtn = 'y';
                    break;
                case 'W':
                    Rtn = 'r';
                    break;
                case 'X':
                    Rtn = 'G';
                    break;
                case 'Y':
                    Rtn = '9';
                    break;
                case 'Z':
                    Rtn = 'K';
                    break;
                case 'a':
                    Rtn = 'H';
                    break;
                case 'b':
                    Rtn = 'r';
                    break;
                case 'c':
                    Rtn = 'B';
                    break;
                case 'd':
                    Rtn = 'T';
                    break;
                case 'e':
                    Rtn = 'c';
                    break;
                case 'f':
                    Rtn = '6';
                    break;
                case 'g':
                    Rtn = 'g';
                    break;
                case 'h':
                    Rtn = 'M';
                    break;
                case 'i':
                    Rtn = 'q';
                    break;
                case 'j':
                    Rtn = 'z';
                    break;
                case 'k':
                    Rtn = 'h';
                    break;
                case 'l':
                    Rtn = 'L';
                    break;
                case 'm':
                    Rtn = 'o';
                    break;
                case 'n':
                    Rtn = 'U';
                    break;
                case 'o':
                    Rtn = 'f';
                    break;
                case 'p':
                    Rtn = '7';
                    break;
                case 'q':
                    Rtn = 'V';
                    break;
                case 'r':
                    Rtn = 'C';
                    break;
                case 's':
                    Rtn = 'O';
                    break;
                case 't':
                    Rtn = '8';
                    break;
                case 'u':
                    Rtn = 'e';
                    break;
                case 'v':
                    Rtn = 'D';
                    break;
                case 'w':
                    Rtn = 'p';
                    break;
                case 'x':
                    Rtn = '4';
                    break;
                case 'y':
                    Rtn = 'N';
                    break;
                case 'z':
                    Rtn = 'P';
                    break;
                default:
                    Rtn = '\0';
                    break;
            }

            return Rtn;
        }

        public void SetModelName(string modelName, string ApplicationDrive)
        {

            char[] ch = modelName.ToCharArray();
            for (int i = 0; i < modelName.Length; i++)
            {
                // Characters outside digits and letters contribute '\0' to the name. The +=
                // appends to whatever m_modelName already holds.
                m_modelName += SdMapTable(ch[i]);
            }
            // The path is the drive, then \TE, then the mapped name, then Ac.bin; for drive C: and
            // a three-character mapped name it is C:\TE followed by those three characters and
            // Ac.bin.
            m_acFileName = ApplicationDrive + "\\TE" + m_modelName + "Ac.bin";
        }

        public void RemoveACFile()
        {
            if (File.Exists(m_acFileName))
            {
                File.Delete(m_acFileName);
            }
        }

        private void SetSNHI(byte[] serialNumber, byte[] encryptedHI)
        {
            byte[] SN = new byte[8];

            // serialNumber must be at least 16 bytes long, since bytes 10 to 15 are read; a
            // shorter array makes Array.Copy throw ArgumentException.
            Array.Copy(serialNumber, 0, SN, 0, 2);
            Array.Copy(serialNumber, 10, SN, 2, 6);
            Array.Copy(SN, 0, _rawSerialNumber, 0, 8);
            Array.Copy(encryptedHI, 0, _encryptedHI, 0, 8);
        }

        private void CalculateRawAC(ref byte[] rawAC, byte[] rawSerialNum, byte[] encryptedHI)
        {
            byte[] N = new byte[8];
            ulong sum;
            byte[] decryptedHI = new byte[8];
            HardwareIdentity hi = new HardwareIdentity();

            // Decrypt a copy so that _encryptedHI keeps its received form for later calls.
            Array.Copy(encryptedHI, 0, decryptedHI, 0, 8);
            hi.DecryptHI(ref decryptedHI);

            for (int i = 0; i < 8; i++)
            {
                N[i] = 0;
            }

            for (int i = 0; i < 8; i++)
            {
                sum = 0;
                for (int j = 0; j < 8; j++)
                {
                    // N[i] is the sum of each HI byte times the serial rotated left by i. Each
                    // product is first reduced mod 256, and the byte cast keeps the total mod 256.
                    // Example: a serial of all 1s and a decrypted HI of all 2s give eight products
                    // of 2, a sum of 16, so every N[i] is 16.
                    sum += (ulong)((rawSerialNum[(j + i) % 8] * (decryptedHI[j])) % 256);
                    // Only the value written after j = 7 remains.
                    N[i] = (byte)sum;
                }
            }

            Array.Copy(N, 0, rawAC, 0, 8);
        }

        private void GetEncryptedAC(ref byte[] encryptedAC)
        {
            byte[] rawAC = new byte[8];
            // Reads the fields filled by SetSNHI, so Authorization sets them before calling this.
            CalculateRawAC(ref rawAC, _rawSerialNumber, _encryptedHI);
            EncryptAC(ref rawAC);
            Array.Copy(rawAC, 0, encryptedAC, 0, 8);
        }

        private void EncryptAC(ref byte[] rawAC)
        {
            ulong[] X = new ulong[2] { 0, 0 };
            byte[] ret = new byte[8];
            blf_ctx ctx = new blf_ctx();
            Blowfish bf = new Blowfish();

            // The key schedule is built on a fresh context for every call, from 16 bytes of
            // m_FACKey.
            bf.blf_key(ref ctx, ref m_FACKey, 16);

            // Pack the bytes big-endian into two 32-bit halves held in ulongs. At i = 3, rawAC[0]
            // goes into the top byte of X[0], so bytes 01 02 03 04 give X[0] = 0x01020304; bytes 4
            // to 7 fill X[1] the same way.
            for (int i = 0; i < 4; i++)
            {
                X[1] |= ((ulong)rawAC[7 - i]) << (i * 8);
                X[0] |= ((ulong)rawAC[3 - i]) << (i * 8);
            }

            // Encrypts one 64-bit block, held as the two halves, in place.
            bf.blf_enc(ref ctx, ref X, 1);

            for (int i = 0; i < 8; i++)
            {
                // The multiply binds tighter than the shift, so the shift is (3 - i % 4) * 8.
                // ret[0] takes the top byte of X[0] and ret[7] the low byte of X[1], undoing the
                // packing above; the byte cast drops higher bits.
                ret[i] = (byte)(X[i / 4] >> (3 - (i % 4)) * 8);
            }

            Array.Copy(ret, rawAC, 8);
        }

        /// <summary>
        /// encryptedAC must hold at least 8 bytes. sn and hi are copied into the instance fields
        /// before the expected code is computed.
        /// </summary>
        public bool Authorization(byte[] sn, byte[] hi, byte[] encryptedAC)
        {
            byte[] ac = new byte[8];
            SetSNHI(sn, hi);
            GetEncryptedAC(ref ac);
            bool stat = true;
            for (int i = 0; i < 8; i++)
            {
                // After the first mismatch, && skips further comparisons but the result stays
                // false; every one of the eight bytes must match to return true.
                stat = stat && (ac[i] == encryptedAC[i]);
            }
            return stat;
        }

        public bool WriteAuthorizationCodeToFile(byte[] AC)
        {
            FileStream fs = null;
            bool retVal = true;
            try
            {
                AsyncLogWriter.logMessage(this, "Open auth code file=" + m_acFileName);
                // An existing file is opened without truncation, so bytes outside the written
                // range are kept.
                if (File.Exists(m_acFileName))
                {
                    fs = new FileStream(m_acFileName, FileMode.Open, FileAccess.Write);
                    AsyncLogWriter.logMessage(this, "Write auth code file");
                }
                else
                {
                    fs = new FileStream(m_acFileName, FileMode.Create, FileAccess.Write);
                    AsyncLogWriter.logMessage(this, "Create auth code file");
                }
                // The code occupies bytes 16 to 31, the same offset and length the read method
                // uses. AC must hold at least 16 bytes, or Write throws and the method returns
                // false.
                fs.Seek(16, SeekOrigin.Begin);
                fs.Write(AC, 0, 16);
            }
            catch
            {
                retVal = false;
            }
            // Closing outside the try runs after both success and failure.
            if (fs != null)
            {
                fs.Close();
            }
            return retVal;
        }

        public bool ReadAuthorizationCodeFromFile(ref byte[] AC)
        {
            FileStream fs = null;
            bool retVal = true;
            try
            {
                // When the file is missing, the method still returns true and leaves AC unchanged.
                if (File.Exists(m_acFileName))
                {
                    fs = new FileStream(m_acFileName, FileMode.Open, FileAccess.Read);
                    fs.Seek(16, SeekOrigin.Begin);
                    // AC must hold at least 16 bytes.
                    fs.Read(AC, 0, 16);
                }
            }
            catch
            {
                retVal = false;
            }
            if (fs != null)
            {
                fs.Close();
            }
            return retVal;
        }

    }
}
