/*
 * Defines a 64-bit flag set whose single-bit values combine with bitwise OR.
 */
using System;

namespace BRAMENEX.Common.Models
{
    [Flags]
    public enum Coletas : Int64
    {
        /// <summary>
        /// Zero marks no flags; HasFlag(Nenhum) returns true for any value.
        /// </summary>
        Nenhum = 0x00,
        ConexaoInicial = 0x01,
        Maquina = 0x02,
        ErroRDP = 0x04,
        PerdaConexaoWS = 0x08,
        PreConexao = 0x10
    }
}
