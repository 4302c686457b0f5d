/*
 * Finds, checks and returns 8-byte encrypted hardware identity records stored in a per-model .bin
 * file. SetModelName must run first: it maps each model-name character through SdMapTable to build
 * the file path, and GetEHIFromFile reads from that path. GetEHIFromFile seeks to a record by
 * index and rejects records that are all zero. CheckValidEHI then Blowfish-decrypts a copy with
 * the key set up in the constructor and compares an XOR checksum. Each record is decrypted with a
 * fresh key schedule, so calls share no cipher state.
 */
using System;
using System.IO;
using System.Text;

namespace GalvoRix
{
    class HardwareIdentity
    {
        public HardwareIdentity()
        {
            m_modelName = String.Empty;
            // The key text is turned into bytes with code page 0, the platform's default encoding,
            // so the key length is whatever that encoding yields rather than the 16 bytes the
            // field starts with.
            string fhiKey = "YOUR_FHI_KEY_16B";
            Encoding ascii = Encoding.GetEncoding(0);
            m_FHIKey = ascii.GetBytes(fhiKey);
        }

        /// <summary>
        /// Builds the record file path by passing every model-name character through SdMapTable.
        /// For example, drive "D:" and a two-character model give "D:\TE", then the two mapped
        /// characters, then "Ac.bin".
        /// </summary>
        public void SetModelName(string modelName, string applicationDrive)
        {
            m_modelName = modelName;
            m_applicationDrive = applicationDrive;
            string cFKey = String.Empty;

            char[] cID = m_modelName.ToCharArray();

            for (int i = 0; i < m_modelName.Length; i++)
                cFKey += SdMapTable(cID[i]);

            // The drive is joined with a literal backslash, so applicationDrive should not end in
            // one.
            m_acFileName = applicationDrive + @"\TE" + cFKey + "Ac.bin";
        }

        /// <summary>
        /// Decrypts only the first 8 bytes of the array, in place, as one Blowfish block; the array
        /// must hold at least 8 bytes. The key schedule is rebuilt from m_FHIKey on every call.
        /// </summary>
        public void DecryptHI(ref byte[] encryptedHI)
        {
            ulong[] cl;
            byte[] rHI;
            blf_ctx c;
            int i, j;
            cl = new ulong[2];

            rHI = new byte[8];
            c = new blf_ctx();

            Blowfish blf = new Blowfish();

            blf.blf_key(ref c, ref m_FHIKey, m_FHIKey.Length);

            // Packs the bytes big-endian into two 32-bit halves: bytes 4..7 form cl[1] and bytes
            // 0..3 form cl[0]. For example, bytes 0x01,0x02,0x03,0x04 give cl[0] = 0x01020304.
            for (i = 0; i < 4; i++)
                cl[1] |= (ulong)encryptedHI[7 - i] << i * 8;

            for (i = 0; i < 4; i++)
                cl[0] |= (ulong)encryptedHI[3 - i] << i * 8;

            blf.blf_dec(ref c, ref cl, 1);
            for (j = 0; j < rHI.Length; j++)
            {
                // Unpacks in the same big-endian order: j = 5 takes cl[1] shifted right by 16
                // bits, keeping its second-highest byte.
                rHI[j] = (byte)(cl[j / 4] >> (3 - j % 4) * 8);
            }
            Array.Copy(rHI, 0, encryptedHI, 0, rHI.Length);
        }

        /// <summary>
        /// Validates a record without changing it: only the local copy is decrypted, so EHI keeps
        /// its encrypted bytes. length must be at least 8 and no larger than EHI.
        /// </summary>
        public bool CheckValidEHI(ref byte[] EHI, int length)
        {
            byte[] cTempEHI = new byte[length];

            Array.Copy(EHI, 0, cTempEHI, 0, length);
            Array.Copy(cTempEHI, 0, EHI, 0, length);

            DecryptHI(ref cTempEHI);

            byte cECC = 0x00;

            // The last decrypted byte must equal the XOR of all bytes before it. For example, with
            // length 8, bytes 0..6 are XORed and compared with byte 7. Bytes past index 7 are
            // never decrypted, so they are checked as stored.
            for (int i = 0; i < length - 1; i++)
                cECC = (byte)(cECC ^ cTempEHI[i]);

            if (cECC == cTempEHI[length - 1])
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns false when the file is missing, when SetModelName has not set a path, when the
        /// record is all zero, or when the checksum fails. On success, EHI receives the
        /// still-encrypted record.
        /// </summary>
        public bool GetEHIFromFile(ref byte[] EHI, int hardwareIndex, int length)
        {
            if (File.Exists(m_acFileName) == false)
                return false;

            byte[] buf = new byte[length];

            for (int i = 0; i < length; i++)
            {
                buf[0] = 0x00;
            }

            using (FileStream pFileStream = new FileStream(m_acFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                if (pFileStream == null)
                    return false;

                // Records are 8 bytes apart after a 32-byte header, so hardwareIndex 2 starts at
                // offset 2*8+32 = 48.
                pFileStream.Seek(hardwareIndex * 8 + 32, SeekOrigin.Begin);            

                // A short read near the end of the file leaves the remaining buffer bytes at zero.
                pFileStream.Read(buf, 0, length);
            }
            {
                bool bZero = true;

                for (int i = 0; i < length; i++)
                {
                    bZero = bZero && (buf[i] == 0x00);
                }

                // An all-zero record counts as absent and is rejected before decryption.
                if (bZero)
                    return false;

                if (!CheckValidEHI(ref buf, length))
                    return false;

                Array.Copy(buf, 0, EHI, 0, length);

                return true;
            }
        }

        /// <summary>
        /// Maps the ASCII digits and letters 0-9, A-Z and a-z one character at a time to the
        /// characters used in the file name.
        /// </summary>
        private char SdMapTable(char cIn)
        {
            char cOut = (char)0x00;

            switch (cIn)
            {
                case (char)0x30:
                    cOut = 'F';
                    break;
                case (char)0x31:
                    cOut = 'l';
                    break;
                case (char)0x32:
                    cOut = 'E';
                    break;
                case (char)0x33:
                    cOut = 'i';
                    break;
                case (char)0x34:
                    cOut = 'd';
                    break;
                case (char)0x35:
                    cOut = 'J';
                    break;
                case (char)0x36:
                    cOut = 'R';
                    break;
                case (char)0x37:
                    cOut = '5';
                    break;
                case (char)0x38:
                    cOut = 'X';
                    break;
                case (char)0x39:
                    cOut = 'j';
                    break;
                case (char)0x41:
                    cOut = 'I';
                    break;
                case (char)0x42:
                    cOut = 'n';
                    break;
                case (char)0x43:
                    cOut = 'Y';
                    break;
                case (char)0x44:
                    cOut = 'v';
                    break;
                case (char)0x45:
                    cOut = 'Z';
                    break;
                case (char)0x46:
                    cOut = '1';
                    break;
                case (char)0x47:
                    cOut = 'a';
                    break;
                case (char)0x48:
                    cOut = 'b';
                    break;
                case (char)0x49:
                    cOut = 'Q';
                    break;
                case (char)0x4A:
                    cOut = 'm';
                    break;
                case (char)0x4B:
                    cOut = 'k';
                    break;
                case (char)0x4C:
                    cOut = '2';
                    break;
                case (char)0x4D:
                    cOut = 'W';
                    break;
                case (char)0x4E:
                    cOut = 'w';
                    break;
                case (char)0x4F:
                    cOut = '3';
                    break;
                case (char)0x50:
                    cOut = 'x';
                    break;
                case (char)0x51:
                    cOut = 'S';
                    break;
                case (char)0x52:
                    cOut = 't';
                    break;
                case (char)0x53:
                    cOut = '0';
                    break;
                case (char)0x54:
                    cOut = 'u';
                    break;
                case (char)0x55:
                    cOut = 'A';
                    break;
                case (char)0x56:
                    cOut = 'y';
                    break;
                case (char)0x57:
                    cOut = 'r';
                    break;
                case (char)0x58:
                    cOut = 'G';
                    break;
                case (char)0x59:
                    cOut = '9';
                    break;
                case (char)0x5A:
                    cOut = 'K';
                    break;
                case (char)0x61:
                    cOut = 'H';
                    break;
                case (char)0x62:
                    cOut = 'r';
                    break;
                case (char)0x63:
                    cOut = 'B';
                    break;
                case (char)0x64:
                    cOut = 'T';
                    break;
                case (char)0x65:
                    cOut = 'c';
                    break;
                case (char)0x66:
                    cOut = '6';
                    break;
                case (char)0x67:
                    cOut = 'g';
                    break;
                case (char)0x68:
                    cOut = 'M';
                    break;
                case (char)0x69:
                    cOut = 'q';
                    break;
                case (char)0x6A:
                    cOut = 'z';
                    break;
                case (char)0x6B:
                    cOut = 'h';
                    break;
                case (char)0x6C:
                    cOut = 'L';
                    break;
                case (char)0x6D:
                    cOut = 'o';
                    break;
                case (char)0x6E:
                    cOut = 'U';
                    break;
                case (char)0x6F:
                    cOut = 'f';
                    break;
                case (char)0x70:
                    cOut = '7';
                    break;
                case (char)0x71:
                    cOut = 'V';
                    break;
                case (char)0x72:
                    cOut = 'C';
                    break;
                case (char)0x73:
                    cOut = 'O';
                    break;
                case (char)0x74:
                    cOut = '8';
                    break;
                case (char)0x75:
                    cOut = 'e';
                    break;
                case (char)0x76:
                    cOut = 'D';
                    break;
                case (char)0x77:
                    cOut = 'p';
                    break;
                case (char)0x78:
                    cOut = '4';
                    break;
                case (char)0x79:
                    cOut = 'N';
                    break;
                case (char)0x7A:
                    cOut = 'P';
                    break;
                // Any other character, including spaces and non-ASCII letters, maps to the NUL
                // character, which then ends up inside the file name.
                default:
                    cOut = (char)0x00;
                    break;
            }
            return cOut;
        }

        //变量区
        private string m_modelName = string.Empty;
        private string m_acFileName = string.Empty;
        /// <summary>
        /// The constructor replaces this 16-byte array with the encoded key bytes.
        /// </summary>
        private byte[] m_FHIKey = new byte[16];
        private string m_applicationDrive = "";
    }
}
