using System.Security.Cryptography;
using System.Text;

namespace BRAMENEX.Common
{
    /// <summary>
    /// Hash dos dados de configuração e decriptação dos argumentos recebidos pelo instalador.
    /// </summary>
    public static class Security
    {
        /// <summary>
        /// Chave (AES-256) e vetor de inicialização dos argumentos encriptados.
        /// </summary>
        private static readonly byte[] _chave = Encoding.ASCII.GetBytes("BRAMENEX.Common.Security.Chave!!");
        private static readonly byte[] _vetor = Encoding.ASCII.GetBytes("MelmeVo.Vetor.IV");

        /// <summary>
        /// SHA-256 do texto em UTF-8, em Base64.
        /// </summary>
        public static string Hash(string texto)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return Base64.Base64Encode(sha256.ComputeHash(Encoding.UTF8.GetBytes(texto)));
            }
        }

        /// <summary>
        /// Decripta um texto em Base64 encriptado com AES-256-CBC (PKCS7) sobre o texto em UTF-8.
        /// </summary>
        public static string Decrypt(string textoEncriptado)
        {
            byte[] bytesEncriptados = Base64.Base64DecodeBytes(textoEncriptado);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decriptador = aes.CreateDecryptor(_chave, _vetor))
            {
                return Encoding.UTF8.GetString(decriptador.TransformFinalBlock(bytesEncriptados, 0, bytesEncriptados.Length));
            }
        }
    }
}
