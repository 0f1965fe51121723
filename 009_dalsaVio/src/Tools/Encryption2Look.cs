/*
 * Reversibly scrambles text with a repeating key: each byte of the text is XORed with a key byte
 * chosen by position, then shifted by 34, and Descifrar applies the same steps in reverse. Clave
 * is the only shared state and must be set to a non-empty value before either method is called,
 * because the byte loop reads its length. A null or empty input returns an empty string without
 * touching the key.
 */
using System.Text;

namespace _dalsaVio.Tools
{
    public class Encryption2Look
    {
        private string clave;
        public string Clave { get => clave; set => clave = value; }
        public string Cifrar(string Frase)
        {
            if (!string.IsNullOrEmpty(Frase))
            {
                byte[] Text = Encoding.Default.GetBytes(Frase);
                byte[] keyBytes = Encoding.Default.GetBytes(clave);
                int i, n;
                n = clave.Length;
                for (i = 0; i < Text.Length; i++)
                {
                    // The byte cast keeps only the low 8 bits, so a sum above 255 wraps around;
                    // for example, 0x41 XOR key 0x10 gives 0x51, and adding 34 gives 0x73.
                    Text[i] = (byte)((Text[i] ^ keyBytes[i % n]) + 34);
                }
                return Encoding.Default.GetString(Text);
            }
            else
            {
                return string.Empty;
            }
        }
        public string Descifrar(string Frase)
        {
            if (!string.IsNullOrEmpty(Frase))
            {
                byte[] Text = Encoding.Default.GetBytes(Frase);
                byte[] keyBytes = Encoding.Default.GetBytes(clave);
                int i, shifted, n;
                n = clave.Length;
                for (i = 0; i < Text.Length; i++)
                {
                    // This subtracts first and then XORs, the reverse of Cifrar's order; 0x73 - 34
                    // gives 0x51, and 0x51 XOR 0x10 gives back 0x41, with the byte cast wrapping
                    // negative results the same way.
                    shifted = Text[i] - 34;
                    shifted ^=  keyBytes[i % n];
                    Text[i] = (byte)shifted;
                }
                return Encoding.Default.GetString(Text);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
