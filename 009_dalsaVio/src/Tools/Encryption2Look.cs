using System.Text;

namespace _dalsaVio.Tools
{
    public class Encryption2Look
    {
        private string clsClave;
        public string Clave { get => clsClave; set => clsClave = value; }
        public string Cifrar(string Frase)
        {
            if (!string.IsNullOrEmpty(Frase))
            {
                byte[] Text = Encoding.Default.GetBytes(Frase);
                byte[] VarClave = Encoding.Default.GetBytes(clsClave);
                int i, n;
                n = clsClave.Length;
                for (i = 0; i < Text.Length; i++)
                {
                    Text[i] = (byte)((Text[i] ^ VarClave[i % n]) + 34);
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
                byte[] VarClave = Encoding.Default.GetBytes(clsClave);
                int i, shifted, n;
                n = clsClave.Length;
                for (i = 0; i < Text.Length; i++)
                {
                    shifted = Text[i] - 34;
                    shifted ^=  VarClave[i % n];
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
