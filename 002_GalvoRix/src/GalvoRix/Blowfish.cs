/*
 * Wraps BouncyCastle Blowfish engines. blf_key builds one encrypting and one decrypting engine
 * from a key. blf_enc and blf_dec then transform an array of 32-bit halves in place, one 8-byte
 * block at a time with no chaining between blocks.
 */
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace GalvoRix
{
    class blf_ctx
    {
        public BlowfishEngine Encryptor = null;
        public BlowfishEngine Decryptor = null;
    }

    class Blowfish
    {
        private const int BLOCK_SIZE = 8;

        /// <summary>
        /// The first len bytes of k form the key. This must run before blf_enc or blf_dec, whose
        /// engines are null until then.
        /// </summary>
        public void blf_key(ref blf_ctx c, ref byte[] k, int len)
        {
            KeyParameter key = new KeyParameter(k, 0, len);
            c.Encryptor = new BlowfishEngine();
            c.Encryptor.Init(true, key);
            c.Decryptor = new BlowfishEngine();
            c.Decryptor.Init(false, key);
        }

        public void blf_enc(ref blf_ctx c, ref ulong[] data, int blocks)
        {
            ProcessBlocks(c.Encryptor, data, blocks);
        }

        public void blf_dec(ref blf_ctx c, ref ulong[] data, int blocks)
        {
            ProcessBlocks(c.Decryptor, data, blocks);
        }

        private void ProcessBlocks(BlowfishEngine engine, ulong[] data, int blocks)
        {
            byte[] block = new byte[BLOCK_SIZE];
            for (int i = 0; i < blocks; i++)
            {
                for (int j = 0; j < BLOCK_SIZE; j++)
                {
                    // Each ulong holds one 32-bit half of the block in its low bits, high byte
                    // first: 0x01020304 becomes bytes 01 02 03 04. The upper 32 bits are ignored.
                    block[j] = (byte)(data[2 * i + j / 4] >> (3 - j % 4) * 8);
                }

                engine.ProcessBlock(block, 0, block, 0);

                // Both halves are cleared before the OR so the result replaces the old value. data
                // needs at least 2 * blocks entries.
                data[2 * i] = 0;
                data[2 * i + 1] = 0;
                for (int j = 0; j < BLOCK_SIZE; j++)
                {
                    data[2 * i + j / 4] |= (ulong)block[j] << (3 - j % 4) * 8;
                }
            }
        }
    }
}
