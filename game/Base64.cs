/*
 * Converts strings to and from a Base64 text form by treating each char's code as one byte and
 * mapping 6-bit groups through keyStr, whose 65th symbol '=' marks padding. encode turns every
 * three chars into four symbols. decode turns four symbols back into up to three chars and drops
 * those covered by '='. Both build the result by repeated concatenation starting from null, so an
 * empty input returns null.
 */
using System;

[Serializable]
public class Base64
{
    /// <summary>
    /// Index 64 ('=') is the padding marker that both methods test for; indices 0 to 63 are the
    /// data symbols.
    /// </summary>
    [NonSerialized] public static string keyStr = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";

    public static string encode(string input)
    {
        string output = null;
        int chr1 = 0;
        int chr2 = 0;
        int chr3 = 0;

        int enc1 = 0;
        int enc2 = 0;
        int enc3 = 0;
        int enc4 = 0;

        int i = 0;

        // Input is padded with zero chars up to a multiple of three; the symbols covering the pad
        // are written as '=' so decoding drops them.
        int len = UnityScript.Lang.Extensions.get_length(input);
        while (UnityScript.Lang.Extensions.get_length(input) % 3 != 0)
            input = Boo.Lang.Runtime.RuntimeServices.op_Addition(input, "\0");

        while (i < UnityScript.Lang.Extensions.get_length(input))
        {
            chr1 = global::System.Convert.ToInt32(input[i++]);
            chr2 = global::System.Convert.ToInt32(input[i++]);
            chr3 = global::System.Convert.ToInt32(input[i++]);

            // Splits the 24 bits of three chars into four 6-bit indices; for example "Ma" padded
            // to "Ma\0" gives codes 77, 97, 0 and indices 19, 22, 4, 0.
            enc1 = chr1 >> 2;
            enc2 = ((chr1 & 3) << 4) | (chr2 >> 4);
            enc3 = ((chr2 & 15) << 2) | (chr3 >> 6);
            enc4 = chr3 & 63;
            // By now i is 3 past the group start, and the tests compare it with the unpadded
            // length len: with len 2, i = 3 exceeds len but not len + 1, so only enc4 becomes '='
            // and "Ma" encodes as "TWE=".
            if (i > len + 1)
                enc3 = 64;
            if (i > len)
                enc4 = 64;
            output = Boo.Lang.Runtime.RuntimeServices.op_Addition(output, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, keyStr[enc1]), string.Empty), keyStr[enc2]), string.Empty), keyStr[enc3]), string.Empty), keyStr[enc4]));
        }

        return output;
    }

    public static string decode(string input)
    {
        string output = null;
        int chr1 = 0;
        int chr2 = 0;
        int chr3 = 0;

        int enc1 = 0;
        int enc2 = 0;
        int enc3 = 0;
        int enc4 = 0;

        int i = 0;

        // Input whose length is not a multiple of four is padded with '0' symbols so that every
        // pass can read four.
        while (UnityScript.Lang.Extensions.get_length(input) % 4 != 0)
            input = Boo.Lang.Runtime.RuntimeServices.op_Addition(input, "0");

        while (i < UnityScript.Lang.Extensions.get_length(input))
        {
            enc1 = keyStr.IndexOf(input[i++]);
            enc2 = keyStr.IndexOf(input[i++]);
            enc3 = keyStr.IndexOf(input[i++]);
            enc4 = keyStr.IndexOf(input[i++]);

            // Reassembles the four 6-bit indices into three 8-bit values; for "TWE=" the indices
            // 19, 22, 4, 64 give 77 ('M') and 97 ('a').
            chr1 = (enc1 << 2) | (enc2 >> 4);
            chr2 = ((enc2 & 15) << 4) | (enc3 >> 2);
            chr3 = ((enc3 & 3) << 6) | enc4;

            output = Boo.Lang.Runtime.RuntimeServices.op_Addition(output, global::System.Convert.ToChar(chr1));

            // Index 64 ('=') marks a char that was only padding, so that char is not appended.
            if (enc3 != 64)
                output = Boo.Lang.Runtime.RuntimeServices.op_Addition(output, global::System.Convert.ToChar(chr2));
            if (enc4 != 64)
                output = Boo.Lang.Runtime.RuntimeServices.op_Addition(output, global::System.Convert.ToChar(chr3));
        }

        return output;
    }
}
