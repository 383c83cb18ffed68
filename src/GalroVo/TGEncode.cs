/*
 * Encodes a string as Base64 of its UTF-8 bytes XORed with a repeating key and chained to the
 * previous encoded byte. Decode reverses this, so both methods must use the same key for a round
 * trip. An empty input gives an empty result.
 */
using UnityEngine;
using System;
using System.Text;


namespace GalroVo
{
    public class TGEncode
    {
        public static string Encode(string param)
        {
            string enc_key = "ENCODE_KEY_PLACEHOLDER";

            byte[] bParam   = Encoding.UTF8.GetBytes(param);
            byte[] bKey     = Encoding.UTF8.GetBytes(enc_key);

            byte encdata    = 0;
            byte prev_data  = 0;
            int  key_len    = bKey.Length;
            byte[] encByte  = new byte[bParam.Length];

            for (int i = 0; i < bParam.Length; i++)
            {
                // Folding in the previous encoded byte means one changed input byte alters every
                // byte after it. For example, 0x41 XOR key byte 0x05 XOR prior 0x42 gives 0x06.
                encdata = (byte)(bParam[i] ^ bKey[i%key_len] ^ prev_data);
                prev_data = encdata;
                encByte[i] = encdata;
            }
            return Convert.ToBase64String(encByte);
        }

        public static string Decode(string param)
        {
            string enc_key = "ENCODE_KEY_PLACEHOLDER";

            byte[] bParam   = Convert.FromBase64String(param);
            byte[] bKey     = Encoding.UTF8.GetBytes(enc_key);
            
            byte encdata    = 0;
            byte prev_data  = 0;
            int  key_len    = bKey.Length;
            byte[] encByte  = new byte[bParam.Length];

            for (int i = 0; i < bParam.Length; i++)
            {
                encdata = (byte)(bParam[i] ^ bKey[i % key_len] ^ prev_data);
                // Chaining uses the previous encoded byte, as Encode did. So 0x06 XOR 0x05 XOR
                // 0x42 restores 0x41.
                prev_data = bParam[i];
                encByte[i] = encdata;
            }
            return Encoding.UTF8.GetString(encByte);
        }
    }
}
