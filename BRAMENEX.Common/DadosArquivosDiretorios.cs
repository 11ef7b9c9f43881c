/*
 * Builds a flat listing of a directory tree, recording for each file a path relative to the
 * starting folder, its size and an MD5 hash, and optionally an entry for each subfolder. Buscar
 * checks the argument and seeds a list that the private recursive walker fills in place, going
 * folder by folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace BRAMENEX.Common
{
    public class DadosArquivosDiretorios
    {
        public string HashArquivo { get; set; }
        public string NomeArquivoDiretorio { get; set; }
        public bool EhDiretorio { get; set; }
        public long TamanhoArquivo { get; set; }

        /// <summary>
        /// Verifica o Hash do arquivo.
        /// </summary>
        /// <param name="nomeArquivo">Nome do arquivo a ser verificado.</param>
        /// <returns>Hash do arquivo.</returns>
        public static string CheckMD5(string nomeArquivo)
        {
            // The 16-byte digest becomes 32 uppercase hex characters: a byte 0xAB is formatted
            // "ab" and then upper-cased to "AB".
            using (MD5 md5HashGerador = MD5.Create())
            {
                using (FileStream stream = File.OpenRead(nomeArquivo))
                {
                    return string.Join("", md5HashGerador.ComputeHash(stream).Select(x => x.ToString("x2").ToUpper()));
                }
            }
        }
        
        /// <summary>
        /// Appends to the caller's list rather than returning one; diretorioBase stays fixed
        /// through the recursion so every path is cut relative to the same root.
        /// </summary>
        private static void BuscarArquivosDiretorios(string diretorioBase, string diretorio, bool ignorarDiretorios, List<DadosArquivosDiretorios> arquivosDiretorios)
        {
            foreach (string arquivo in Directory.GetFiles(diretorio))
            {
                arquivosDiretorios.Add(new DadosArquivosDiretorios()
                {
                    NomeArquivoDiretorio = arquivo.StartsWith(diretorioBase + @"\", StringComparison.Ordinal) ? arquivo.Substring(diretorioBase.Length + 1) : arquivo,
                    HashArquivo = CheckMD5(arquivo),
                    EhDiretorio = false,
                    TamanhoArquivo = new FileInfo(arquivo).Length
                });
            }

            // Each subfolder entry goes in just before that subfolder's contents, and files of a
            // folder come before its subfolders.
            foreach (string subDiretorio in Directory.GetDirectories(diretorio))
            {
                if (!ignorarDiretorios)
                {
                    // Folder entries end in a backslash, have an empty hash and size 0, which
                    // tells them apart from files.
                    arquivosDiretorios.Add(new DadosArquivosDiretorios()
                    {
                        NomeArquivoDiretorio = (subDiretorio.StartsWith(diretorioBase + @"\", StringComparison.Ordinal) ? subDiretorio.Substring(diretorioBase.Length + 1) : subDiretorio) + @"\",
                        HashArquivo = "",
                        EhDiretorio = true,
                        TamanhoArquivo = 0,
                    });
                }

                // Recursion happens even when folder entries are skipped, so ignorarDiretorios
                // still lists files at every depth.
                BuscarArquivosDiretorios(diretorioBase, subDiretorio, ignorarDiretorios, arquivosDiretorios);
            }
        }

        /// <summary>
        /// A blank path throws ArgumentException and a missing folder throws
        /// DirectoryNotFoundException; an existing empty folder returns an empty list.
        /// </summary>
        public static List<DadosArquivosDiretorios> Buscar(string diretorio, bool ignorarDiretorios = false)
        {
            if (string.IsNullOrWhiteSpace(diretorio))
            {
                throw new ArgumentException("Diretório não informado.");
            }

            if (!Directory.Exists(diretorio))
            {
                throw new DirectoryNotFoundException($"Diretório não existe (\"{diretorio}\").");
            }

            List<DadosArquivosDiretorios> retorno = new List<DadosArquivosDiretorios>();
            BuscarArquivosDiretorios(diretorio, diretorio, ignorarDiretorios, retorno);
            return retorno;
        }
    }
}
